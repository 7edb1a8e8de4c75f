using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenmevel.Universal;
using UnityEngine;

//QUIRK NOTE: this does not do much by way of visual button state transitions; it's basically an ZenmevelButtonSet
//with a highlighted index and whatever you drawn in the custom draw delegate
public class ZenmevelCustomDrawButtons<ItemType> : AbstractZenmevelControl
{
    private List<ItemType> items = new List<ItemType>();
    public Sprite9PartMeshDefinition BackgroundStyle = Game.defPanelTextWhite;
    public ZenmevelPoint TextOffset = ZenmevelPoint.ZeroZeroPoint;
    public ZenmevelPoint SecondaryTextOffset = ZenmevelPoint.ZeroZeroPoint;
    public ZenmevelPoint ImageOffset = ZenmevelPoint.ZeroZeroPoint;
    public float ImageScale = 1f;
    public BitmapFontType SecondaryFontType = BitmapFontType.ZektonWhiteBold;
    public float SecondaryFontCharacterSize = 12f;
    public bool CenterTextVertically = false;
    public bool CenterTextHorizontally = true;
    public bool CenterSecondaryTextHorizontally = true;
    public bool CenterSecondaryTextVertically = true;
    public bool RightAlignSecondaryText = false;
    public bool NeverShowScrollbar = false;
    public bool ScrollToBottomOnNextDraw = false;
    public int ItemWidth = 64;
    public int ItemHeight = 64;
    public int TopOffsetY = 12;
    private ZenmevelButtonSetItemClicked<ItemType> itemClickedDelegate;
    private ZenmevelButtonSetItemMouseoverDelegate<ItemType> itemMouseoverDelegate;
    private ZenmevelCustomDrawItemDelegate<ItemType> itemDrawDelegate;
    private ZenmevelLackOfMouseoverActivityDelegate lackOfMouseoverActivityDelegate;
    private bool resetScrollPositionNext;
    public ZenmevelScrollbarVertical Scrollbar;
    public int SpacingBetweenRowsY = 0;
    public int SpacingBetweenColsX = 0;
    private float lastClicked;
    public int OverridingHeightForEmptyLines = 0;
    public int HighlightedIndex = -1;

    public Sprite9PartMeshDefinition HighlightedItemStyle = Game.defButtonClear;
    public Sprite9PartMeshDefinition NonHighlightedItemStyle = Game.defButtonClear;

    public float LastMaxInnerY;
    private Rect lastAdjustedScreenBounds;
    private List<Rect> lastAdjustedScreenBoundsPerItem = new List<Rect>();
    public ZenmevelCustomDrawButtons() : base()
    {
        Scrollbar = new ZenmevelScrollbarVertical();
    }

    public void SetItems( IEnumerable<ItemType> Items )
    {
        items.Clear();
        if ( Items != null )
            items.AddRange( Items );
    }

    public List<ItemType> GetItems()
    {
        return items;
    }

    public void AddItem( ItemType NewItem )
    {
        items.Add( NewItem );
    }

    public void AddItems( List<ItemType> NewItems )
    {
        items.AddRange( NewItems );
    }

    public void ClearItems()
    {
        items.Clear();
    }

    public void RemoveItem( ItemType ItemToRemove )
    {
        if ( items.Contains( ItemToRemove ) )
            items.Remove( ItemToRemove );
    }

    public void SetItemClickedDelegate( ZenmevelButtonSetItemClicked<ItemType> NewItemClickedDelegate )
    {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }

    public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate )
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    public void SetItemDrawDelegate( ZenmevelCustomDrawItemDelegate<ItemType> NewItemDrawDelegate )
    {
        this.itemDrawDelegate = NewItemDrawDelegate;
    }

    public void SetLackOfMouseoverActivityDelegate( ZenmevelLackOfMouseoverActivityDelegate NewDelegate )
    {
        this.lackOfMouseoverActivityDelegate = NewDelegate;
    }

    public void ResetScrollPosition()
    {
        resetScrollPositionNext = true;
    }

    public override void OnPreShow()
    {
        Scrollbar.OnPreShow();
    }
    public override void OnInput( Vector3 MousePositionFromTopLeft )
    {
        if ( !this.IsEnabled ) return;
        if ( this.CanReceiveMouseInput && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse
                && this.itemClickedDelegate != null )
        {
            if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown )
            {
                if ( lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) )
                {
                    bool doubleClicked = false;
                    if ( Time.time - lastClicked < .3f )
                    {
                        doubleClicked = true;
                    }

                    bool foundSomethingClicked = false;
                    for ( int i = 0; i < this.items.Count; i++ )
                    {
                        ItemType item = this.items[i];
                        if (lastAdjustedScreenBoundsPerItem.Count > i)
                        {
                            Rect row = this.lastAdjustedScreenBoundsPerItem[i];
                            if ( row.Contains( MousePositionFromTopLeft ) )
                            {
                                foundSomethingClicked = true;
                                ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( this.itemClickedDelegate, item, doubleClicked, ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right );
                            }
                        }
                    }
                    if ( foundSomethingClicked )
                        lastClicked = Time.time;
                }
            }
        }
        if ( !this.NeverShowScrollbar )
            this.Scrollbar.OnInput( MousePositionFromTopLeft );
    }


    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        bool foundAMouseoverDelegate = false;
        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );
        Rect adjustedScreenBounds = this.GetBounds( ParentBounds );
        lastAdjustedScreenBounds = adjustedScreenBounds;
        lastAdjustedScreenBoundsPerItem.Clear();
        bool weContains = lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft );

        float curX = 0;
        float curY = 0;

        if (this.ScrollToBottomOnNextDraw)
        {
            this.Scrollbar.CurrentScrollingOffset = this.Scrollbar.MaxScrollingOffset;
            this.ScrollToBottomOnNextDraw = false;
            ZenmevelDebugging.ZenmevelDebugLogSingleLine("reset 1", Verbosity.Displayed);
        }
        if (this.resetScrollPositionNext)
        {
            this.Scrollbar.CurrentScrollingOffset = 0;
            this.resetScrollPositionNext = false;
            ZenmevelDebugging.ZenmevelDebugLogSingleLine("reset 2", Verbosity.Displayed);
        }

        if ( this.BackgroundStyle != null )
            R.Draw9PartSprite( this.BackgroundStyle, Mathf.RoundToInt( adjustedScreenBounds.x ), Mathf.RoundToInt( adjustedScreenBounds.y ), Mathf.RoundToInt( adjustedScreenBounds.width ), Mathf.RoundToInt( adjustedScreenBounds.height ), true, DrawIn.ScreenUnits, DrawColor, DrawLayer );

        this.Scrollbar.MaxScrollingOffset = LastMaxInnerY - this.childBounds.height;
        this.Scrollbar.RenderNonGUI( R, DrawLayer, DrawColor, lastAdjustedScreenBounds, EffectiveScrollPosition, MousePositionFromTopLeft );

        float inputWidth = adjustedScreenBounds.width - 26f;

        curY += TopOffsetY;
        curX = 0;

        LastMaxInnerY = 0f;
        int count = 0;

        float minY = adjustedScreenBounds.y + TopOffsetY;
        float maxY = adjustedScreenBounds.yMax;
        for ( int i = 0; i < items.Count; i++ )
        {
            ItemType item = items[i];

            Rect itemPosition = new Rect( adjustedScreenBounds.x + curX, adjustedScreenBounds.y + curY, ItemWidth, ItemHeight );

            LastMaxInnerY = curY + itemPosition.height;

            if ( !NeverShowScrollbar )
                itemPosition.y -= this.Scrollbar.CurrentScrollingOffset;

            if ( adjustedScreenBounds.y <= itemPosition.yMax
              && adjustedScreenBounds.yMax > itemPosition.yMin )
            {
                float heightForFading = itemPosition.height / 2;

                if ( Scrollbar.CalculateShouldDrawElementAtAll( itemPosition.y, heightForFading, minY, maxY ) )
                {
                    Color fadeColor = ColorMath.White;
                    fadeColor.a = Scrollbar.CalculateFadeColorAlpha( itemPosition.y, heightForFading, minY, maxY );

                    if ( this.HighlightedIndex == i && this.HighlightedItemStyle != null )
                        R.Draw9PartSprite( this.HighlightedItemStyle, Mathf.RoundToInt( itemPosition.x ), Mathf.RoundToInt( itemPosition.y ), Mathf.RoundToInt( itemPosition.width ), Mathf.RoundToInt( itemPosition.height ), true, DrawIn.ScreenUnits, DrawColor * fadeColor, DrawLayer );
                    else if ( this.NonHighlightedItemStyle != null )
                        R.Draw9PartSprite( this.NonHighlightedItemStyle, Mathf.RoundToInt( itemPosition.x ), Mathf.RoundToInt( itemPosition.y ), Mathf.RoundToInt( itemPosition.width ), Mathf.RoundToInt( itemPosition.height ), true, DrawIn.ScreenUnits, DrawColor * fadeColor, DrawLayer );

                    if ( itemDrawDelegate != null )
                        itemDrawDelegate( item, R, DrawLayer, ZenmevelRectangle.FromUnityRect( itemPosition ), fadeColor.a );
                }
            }
            curX += itemPosition.width + SpacingBetweenColsX;
            if ( curX + itemPosition.width >= inputWidth )
            {
                curX = 0;
                count++;
                curY += itemPosition.height;
                curY += SpacingBetweenRowsY;
            }

            this.lastAdjustedScreenBoundsPerItem.Add( itemPosition );

            if ( this.CanReceiveMouseInput && weContains && this.itemMouseoverDelegate != null )
            {
                if ( itemPosition.Contains( MousePositionFromTopLeft ) )
                {
                    this.itemMouseoverDelegate( item );
                    foundAMouseoverDelegate = true;
                }
            }

        }
        if ( !foundAMouseoverDelegate && this.lackOfMouseoverActivityDelegate != null )
            this.lackOfMouseoverActivityDelegate();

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

    public override void HandleMouseWheel( float MouseWheelDelta )
    {
        this.Scrollbar.HandleMouseWheel( MouseWheelDelta );
    }
}
