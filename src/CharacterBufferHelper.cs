/*
 * Declares generic callback types for custom item drawing, single-select lists and horizontal
 * sliders, plus an enum of special integer formats.
 */
using Ionic.Zlib;
using Ionic.Zip;

/// <summary>
/// The caller supplies the screen rectangle, draw layer and alpha, so the callback draws where and
/// how faintly it is told.
/// </summary>
public delegate void ZenmevelCustomDrawItemDelegate<ItemType>( ItemType Item, UnityRenderer R, DrawLayer DrawLayer, ZenmevelRectangle ScreenDrawRect, float Alpha );
public delegate object ZenmevelSingleSelectItemDelegate<ItemType>( ItemType Item );
public delegate void ZenmevelSingleSelectItemMouseoverDelegate<ItemType>( ItemType Item );
public delegate void ZenmevelSingleSelectSelectionChangedDelegate<ItemType>( ItemType NewSelection );
public delegate string ZenmevelHorizontalSliderItemDelegate<ItemType>( ItemType Item );
public delegate void ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType>( ItemType NewSelection );
public enum ZenmevelCharacterBufferIntSpecialFormat {
    /// <summary>
    /// None, value zero, means no special formatting applies.
    /// </summary>
    None=0, Timespan_HH_MM_SS=1, ThousandsCommas=2
}
