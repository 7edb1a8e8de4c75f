/*
 * Holds one item and its selected flag for ZenmevelButtonToggleSet_KeyboardNavigable; it does no
 * input handling or drawing of its own, and exists as a control mainly so the GUI manager can give
 * it keyboard focus and aim confirm presses at it, while the set reads that focus and those
 * presses.
 */
using Zenmevel.Universal;
using UnityEngine;

public class ZenmevelButtonToggle_KeyboardNavigable<ItemType> : AbstractZenmevelControl {
    public bool IsSelected;
    public ItemType Item = default( ItemType );

    /// <summary>
    /// Assigning an item always deselects it, which is how the set drops selection when items are
    /// reassigned.
    /// </summary>
    public void SetItem( ItemType Item ) {
        this.Item = Item;
        this.IsSelected = false;
    }
    public void ClearSelection() {
        this.IsSelected = false;
    }
    public override void OnPreShow() {
        //Nothing, we don't have special pre-show stuff to do
    }

    public override void OnInput( Vector3 MousePositionFromTopLeft ) {
        //Nothing, handled above
    }

    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
        //Nothing, handled above
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        //Nothing;handled above
    }

}
