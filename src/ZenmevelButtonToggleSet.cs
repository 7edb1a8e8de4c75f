using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenmevel.Universal;
using UnityEngine;

public class ZenmevelButtonToggleSet<ItemType> : AbstractZenmevelControl
{
    private List<ItemType> items = new List<ItemType>();
    private List<Rect> itemLastRects = new List<Rect>();
    private List<bool> selectionStates = new List<bool>();
    private Dictionary<ItemType, bool> rememberedSelectionStates;
    public bool IsPrimaryTextCenteredHorizontally = false;
    public bool IsSecondaryTextCenteredHorizontally = false;
    public bool IsPrimaryTextCenteredVertically = true;
    public bool IsSecondaryTextCenteredVertically = true;
    private ZenmevelButtonSetItemClicked<ItemType> itemClickedDelegate;
    private ZenmevelButtonSetItemToGUIContentDelegate<ItemType> itemToGUIContentDelegate;
    private ZenmevelButtonSetItemMouseoverDelegate<ItemType> itemMouseoverDelegate;
    public ZenmevelScrollbarVertical Scrollbar;
    private float lastClicked;
    private ZenmevelSize sizePerItem = ZenmevelSize.Create(0,0);

    public bool AllowMultiSelect = true;
    /// <summary>
    /// When false, the scrollbar is drawn only while the items overflow the set's height.
    /// </summary>
    public bool AlwaysShowScrollbar = true;

    public int TopOffsetY = 12;

    public float LastMaxInnerY;
    private Rect lastAdjustedScreenBounds;
    public ZenmevelButtonToggleSet() : base()
    {
        Scrollbar = new ZenmevelScrollbarVertical();
    }

    //this is very important, this is the main way that you use this: set the items in the list
    //AND their selection states
    public void SetItems( IEnumerable<ItemType> Items )
    {
        items.Clear();
        selectionStates.Clear();
        if ( Items != null )
        {
            items.AddRange( Items );
            while ( selectionStates.Count < items.Count )
                selectionStates.Add( false );
        }
    }

    /// <summary>
    /// Primarily for use with option-based lists. This allows the set to remember the selected status
    /// of specific rows, even if they are not available.
    /// </summary>
    public void MemorizeSelectionStates()
    {
        if ( rememberedSelectionStates == null )
            rememberedSelectionStates = new Dictionary<ItemType, bool>();
        else
            rememberedSelectionStates.Clear();

        for ( int i = 0; i < selectionStates.Count; i++ )
            if ( selectionStates[i] )
                rememberedSelectionStates[items[i]] = true;

    }
    /// <summary>
    /// To be used in tandem with memorization, so that now that the full list of options are available,
    /// the memorized states can be brought back for any options currently displayed.
    /// </summary>
    public void RecallSelectionStates()
    {
        if ( rememberedSelectionStates == null )
            return;

        for ( int i = 0; i < items.Count; i++ )
            if ( rememberedSelectionStates.ContainsKey( items[i] ) )
                selectionStates[i] = true;

    }

    public void AddSelectedItem( ItemType NewSelectedItem )
    {
        if ( !AllowMultiSelect )
            ClearSelection();

        for ( int i = 0; i < items.Count; i++ )
        {
            if ( items[i] == null && NewSelectedItem == null )
                selectionStates[i] = true;
            else if ( items[i] == null || NewSelectedItem == null )
                continue;
            else if ( items[i].Equals( NewSelectedItem ) )
                selectionStates[i] = true;
        }
    }

    public void AddItems( IEnumerable<ItemType> NewItem )
    {
        foreach ( ItemType Item in NewItem )
            AddItem( Item );
    }

    public void AddSelectedItems( IEnumerable<ItemType> NewSelectedItem )
    {
        foreach ( ItemType Item in NewSelectedItem )
            AddSelectedItem( Item );
    }

    public void RemoveSelectedItem( ItemType NewSelectedItem )
    {
        for ( int i = 0; i < items.Count; i++ )
        {
            if ( items[i].Equals( NewSelectedItem ) )
                selectionStates[i] = false;
        }
    }

    public void ClearSelection()
    {
        for ( int i = 0; i < items.Count; i++ )
            selectionStates[i] = false;
    }

    public void SetAllSelected()
    {
        for ( int i = 0; i < items.Count; i++ )
            selectionStates[i] = true;
    }

    public void RandomizeSelection()
    {
        for ( int i = 0; i < items.Count; i++ )
        {
            selectionStates[i] = Configuration.PermanentRandom.NextBool();
        }
    }

    public List<ItemType> GetItems()
    {
        return items;
    }

    public void ClearItems()
    {
        items.Clear();
        selectionStates.Clear();
    }

    public void AddItem( ItemType Item )
    {
        this.items.Add( Item );
        this.selectionStates.Add( false );
    }

    public IEnumerable<ItemType> GetSelectedItems()
    {
        for ( int i = 0; i < items.Count; i++ )
        {
            if ( selectionStates[i] )
            {
                yield return items[i];
            }
        }
    }

    public ItemType GetFirstSelectedItemOrNull() 
    {
        for ( int i = 0; i < items.Count; i++ )
        {
            if ( selectionStates[i] )
            {
                return items[i];
            }
        }
        return default(ItemType);
    }

    public int SelectedItemCount {
        get {
            int result = 0;

            for ( int i = 0; i < items.Count; i++ )
                if ( selectionStates[i] )
                    result++;

            return result;
        }
    }

    public int TotalItemCount {
        get {
            return items.Count;
        }
    }

    public void SetSizePerItem( ZenmevelSize SizePerItem )
    {
        this.sizePerItem = SizePerItem;
    }

    public void SetItemClickedDelegate( ZenmevelButtonSetItemClicked<ItemType> NewItemClickedDelegate )
    {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }

    public void SetItemToGUIContentDelegate( ZenmevelButtonSetItemToGUIContentDelegate<ItemType> NewItemToGUIContentDelegate )
    {
        this.itemToGUIContentDelegate = NewItemToGUIContentDelegate;
    }

    public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate )
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    public override void OnPreShow()
    {
        Scrollbar.OnPreShow();
    }
    public override void OnInput( Vector3 MousePositionFromTopLeft )
    {
        Scrollbar.OnInput( MousePositionFromTopLeft );
        if ( this.CanReceiveMouseInput && this.IsEnabled )
        {
            if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown )
            {
                if ( lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) )
                {
                    bool doubleClicked = false;
                    if ( Time.time - lastClicked < .3f )
                    {
                        doubleClicked = true;
                    }
                    bool foundSomethingClicked = false;
                    ItemType item;
                    Rect row;
                    for ( int i = 0; i < this.items.Count; i++ )
                    {
                        item = this.items[i];
                        if (this.itemLastRects.Count <= i) continue;

                        row = itemLastRects[i];

                        if ( row.Contains( MousePositionFromTopLeft ) )
                        {
                            foundSomethingClicked = true;
                            if ( this.itemClickedDelegate != null )
                            {
                                ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( this.itemClickedDelegate, item, doubleClicked, ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right );
                            }
                            if ( this.IsEnabled && this.CanReceiveMouseInput )
                            {
                                bool oldState = this.selectionStates[i];
                                if ( !this.AllowMultiSelect )
                                    ClearSelection();
                                this.selectionStates[i] = !oldState;
                            }
                        }
                    }
                    if ( foundSomethingClicked )
                        lastClicked = Time.time;
                }
            }
        }
        if ( this.itemMouseoverDelegate != null )
        {
            if ( lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) )
            {
                ItemType item;
                Rect row;
                for ( int i = 0; i < this.items.Count; i++ )
                {
                    item = this.items[i];
                    if ( this.itemLastRects.Count <= i ) continue;
                    row = itemLastRects[i];
                    if ( row.Contains( MousePositionFromTopLeft ) )
                    {
                        this.itemMouseoverDelegate( item );
                    }
                }
            }
        }
    }


    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );
        Rect adjustedScreenBounds = this.GetBounds( ParentBounds );
        lastAdjustedScreenBounds = adjustedScreenBounds;

        Scrollbar.MaxScrollingOffset = LastMaxInnerY - this.childBounds.height;
        if ( AlwaysShowScrollbar || Scrollbar.MaxScrollingOffset > 0 )
        this.Scrollbar.RenderNonGUI( R, DrawLayer, DrawColor, lastAdjustedScreenBounds, EffectiveScrollPosition, MousePositionFromTopLeft );

        float containerWidth = adjustedScreenBounds.width - 26f;
        float curY = TopOffsetY;
        float curX = 0;

        int count = 0;
        bool currentlySelected = false;

        Color yellowColor = ColorMath.Yellow;

        LastMaxInnerY = 0f;

        ZenmevelGUIContent guiContent;
        float minY = adjustedScreenBounds.y + TopOffsetY;
        float maxY = adjustedScreenBounds.yMax;
        Rect container;
        Sprite9PartMeshDefinition bgImage = null;

        ItemType item;

        float heightForFading;
        Color fadeColor = ColorMath.White;

        for ( int i = 0; i < items.Count; i++ )
        {
            item = items[i];
            if ( this.itemToGUIContentDelegate == null )
                guiContent = ZenmevelGUIContent.GetNextFree( item != null ? item.ToString() : string.Empty );
            else guiContent = ZenmevelGUIContent.GetNextFree( itemToGUIContentDelegate( item ) );

            currentlySelected = selectionStates[count];
            if ( guiContent.Style != null )
                bgImage = guiContent.Style;
            else if ( currentlySelected )
                bgImage = Game.defButtonHighlighted;
            else
                bgImage = Game.defButton;

            container = new Rect( adjustedScreenBounds.x + curX, curY, this.sizePerItem.Width, this.sizePerItem.Height );
            if ( this.LastMaxInnerY < container.yMax )
                this.LastMaxInnerY = container.yMax;
            container.y += adjustedScreenBounds.y;
            container.y -= this.Scrollbar.CurrentScrollingOffset;

            if ( this.itemLastRects.Count <= i )
                this.itemLastRects.Add( container );
            else
                this.itemLastRects[i] = container;

            heightForFading = container.height / 2;
            if ( heightForFading > 18f )
                heightForFading = 18f;

            if ( Scrollbar.CalculateShouldDrawElementAtAll( container.y, heightForFading, minY, maxY ) )
            {
                fadeColor.a = Scrollbar.CalculateFadeColorAlpha( container.y, heightForFading, minY, maxY );

                if ( bgImage != null )
                    R.Draw9PartSprite( bgImage, Mathf.RoundToInt( container.x ), Mathf.RoundToInt( container.y ), Mathf.RoundToInt( container.width ), Mathf.RoundToInt( container.height ), true, DrawIn.ScreenUnits, DrawColor * fadeColor, DrawLayer );

                if ( guiContent.BottomImage != null )
                {
                    float x = container.x + ( ( container.width - guiContent.BottomImage.SpriteWidth ) / 2f );
                    float y = container.y + ( ( container.height - guiContent.BottomImage.SpriteHeight ) / 2f );

                    if ( guiContent.BottomImageScale != 1 )
                        Game.Instance.renderer.DrawImageScaled( guiContent.BottomImage,
                                                                Mathf.RoundToInt( x+guiContent.BottomImageOffset.X ),
                                                                Mathf.RoundToInt( y+guiContent.BottomImageOffset.Y ),
                                                                DrawColor * fadeColor,ShaderType.Normal, 0, 0,
                                                                guiContent.BottomImageScale, DrawFrom.UpperLeftScreen, DrawLayer );
                    else
                        Game.Instance.renderer.DrawImage( guiContent.BottomImage,
                                                          Mathf.RoundToInt( x+guiContent.BottomImageOffset.X ),
                                                          Mathf.RoundToInt( y+guiContent.BottomImageOffset.Y ),
                                                          DrawColor * fadeColor,ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer );
                }

                if ( guiContent.Text != null && guiContent.Text != string.Empty )
                {
                    Rect textContainer = container;
                    textContainer.x += guiContent.TextOffset.X;
                    textContainer.y += guiContent.TextOffset.Y;
                    ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer( textContainer, guiContent.Text, guiContent.TextFont, guiContent.TextSize,
                                                                        this.IsPrimaryTextCenteredHorizontally, this.IsPrimaryTextCenteredVertically,
                                                                        guiContent.TextColor * ( currentlySelected ? yellowColor : ColorMath.MenuTextColor ) * DrawColor * fadeColor,
                                                                        DrawLayer );
                }
                if ( guiContent.SecondaryText != null && guiContent.SecondaryText != string.Empty )
                {
                    Rect secondaryTextContainer = container;
                    secondaryTextContainer.x += guiContent.SecondaryTextOffset.X;
                    secondaryTextContainer.y += guiContent.SecondaryTextOffset.Y;
                    ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer( secondaryTextContainer, guiContent.SecondaryText, guiContent.SecondaryTextFont, guiContent.SecondaryTextSize,
                                                                        this.IsSecondaryTextCenteredHorizontally, this.IsSecondaryTextCenteredVertically,
                                                                        guiContent.SecondaryTextColor * ( currentlySelected ? yellowColor : ColorMath.MenuTextColor ) * DrawColor * fadeColor,
                                                                        DrawLayer );
                }
            }

            //carriage return
            curX = curX + sizePerItem.Width;
            if ( curX + sizePerItem.Width > containerWidth )
            {
                curX = 0;
                curY = curY + sizePerItem.Height;
            }
            //next item
            count++;
        }
        LastMaxInnerY += TopOffsetY;
    }
    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
    }
    public override bool HandleMouseWheel( float MouseWheelDelta, Vector2 MousePositionFromTopLeftIncludingScrollOffsetCurrent )
    {
        if ( !lastAdjustedScreenBounds.Contains( MousePositionFromTopLeftIncludingScrollOffsetCurrent ) )
            return false;
        this.Scrollbar.HandleMouseWheel( MouseWheelDelta );
        return true;
    }

    public void EnsureItemWithThisIndexIsWithinScrollArea( int ItemIndex )
    {
        if ( ItemIndex < 0 || this.items == null ) return;
        if ( ItemIndex >= this.items.Count ) return;

        int high = this.sizePerItem.Height * ItemIndex;
        int low = high - (int)this.childBounds.height + this.sizePerItem.Height;

        if ( this.Scrollbar.CurrentScrollingOffset < low )
            this.Scrollbar.CurrentScrollingOffset = low;
        if ( this.Scrollbar.CurrentScrollingOffset > high )
            this.Scrollbar.CurrentScrollingOffset = high;
    }
}
