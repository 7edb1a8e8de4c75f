/*
 * Base class for GUI controls that keeps each control's rectangle relative to its parent and turns
 * it into screen space by adding the parent's top-left corner. Subclasses must implement Render;
 * the other hooks (OnPreShow, OnInput, RenderNonGUI, both HandleMouseWheel forms) do nothing by
 * default. TryMouseoverEvent hit-tests the mouse against the absolute rectangle, gives way to an
 * open dropdown that covers the point, flags the cursor as over something clickable and fires the
 * optional mouseover delegate.
 */
using System;
using Zenmevel.Universal;
using UnityEngine;

public abstract class AbstractZenmevelControl
{
    /// <summary>
    /// Offset from the parent's top-left corner plus the control's own size; GetBounds adds the
    /// offset and copies the size unchanged.
    /// </summary>
    public Rect childBounds = new Rect(0, 0, 0, 0);
    public bool IsVisible = true;
    public bool IsEnabled = true;
    public bool CanReceiveMouseInput = true;
    public AbstractZenmevelWindow LastDrawnInWindow;
    /// <summary>
    /// Defaults to -1; nothing in this class reads it or IsDropdown.
    /// </summary>
    public int RestrictExpandedDropdownToBeAboveThisY = -1;
    public bool IsDropdown = false;

    ZenmevelControlMouseoverDelegate mouseoverDelegate;

    protected AbstractZenmevelControl()
    {
    }

    public virtual void OnPreShow() { }
    public virtual void OnInput( Vector3 MousePositionFromTopLeft ) { }
    public abstract void Render( Rect ParentZenmevelRectangle, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft );
    public virtual void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor,
        Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) { }

    public void SetBounds( Rect NewBounds )
    {
        this.childBounds = NewBounds;
    }

    public void SetWidth( float NewWidth )
    {
        this.childBounds.width = NewWidth;
    }
    public void SetHeight( float NewHeight )
    {
        this.childBounds.height = NewHeight;
    }

    /// <summary>
    /// Only translates and never clips to the parent: a parent at (100,50) with childBounds
    /// (10,20,80,30) gives (110,70,80,30).
    /// </summary>
    protected Rect GetBounds( Rect ParentZenmevelRectangle )
    {
        return new Rect( ParentZenmevelRectangle.xMin + this.childBounds.xMin, ParentZenmevelRectangle.yMin + this.childBounds.yMin,
            this.childBounds.width, this.childBounds.height );
    }

    public void SetMouseoverDelegate( ZenmevelControlMouseoverDelegate NewMouseoverDelegate )
    {
        this.mouseoverDelegate = NewMouseoverDelegate;
    }

    /// <summary>
    /// Returns true when the mouse counts as over this control, marking the cursor as over
    /// something clickable if requested and firing the mouseover delegate.
    /// </summary>
    /// <summary>
    /// Form used by the GUI-pass controls, which pass their parent's bounds.
    /// </summary>
    protected bool TryMouseoverEvent( Rect ParentBounds, Vector3 MousePositionFromTopLeft )
    {
        // Converts to absolute bounds and always counts the control as clickable.
        return TryMouseoverEvent( GetBounds( ParentBounds ), MousePositionFromTopLeft, true );
    }
    protected bool TryMouseoverEvent( Rect AbsoluteControlBounds, Vector3 MousePositionFromTopLeft, bool CountAsClickableElement )
    {
        if ( AbsoluteControlBounds.Contains( MousePositionFromTopLeft ) )
        {
            // The object casts compare references, so the expanded dropdown still registers inside
            // its own open area, while any other control under that area returns false before
            // setting the clickable flag or firing its delegate.
            if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null && (object)this != (object)ZenmevelGUIManager.Instance.ExpandedDropdown
                && ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds.Contains( MousePositionFromTopLeft ) )
            {
                //if there's an expanded dropdown that isn't this, and it contains the position, don't register this thing
                return false;
            }
            // This only ever sets the flag to true; nothing here clears it.
            if ( CountAsClickableElement )
                Game.Instance.MouseCursorWasOverClickableElementSinceLastCheck = true;

            // Fires on every successful hit test, so a control tested each frame fires it each
            // frame while hovered.
            if ( this.mouseoverDelegate != null )
            {
                this.mouseoverDelegate();
            }
            return true;
        }
        return false;
    }

    public virtual void HandleMouseWheel( float MouseWheelDelta )
    {
    }

    /// <summary>
    /// Default reports false for every wheel event; the one-argument overload above is a separate
    /// no-op hook.
    /// </summary>
    public virtual bool HandleMouseWheel( float MouseWheelDelta, Vector2 MousePositionFromTopLeftIncludingScrollOffsetCurrent )
    {
        return false;
    }
}
