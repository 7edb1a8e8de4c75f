using UnityEngine;
using Ionic.Zlib;
using System.Xml.Serialization;

/// <summary>
/// WasRightClick lets one handler serve both mouse buttons.
/// </summary>
public delegate void ZenmevelButtonClickDelegate( bool WasRightClick );
public delegate void ZenmevelButtonSetItemClicked<ItemType>( ItemType ClickedItem, bool IsDoubleClick, bool IsRightClick );
/// <summary>
/// Receives the item and its previous value. The bool result is presumably the new state.
/// </summary>
public delegate bool ZenmevelButtonSetItemClickedReversible<ItemType>( ItemType ClickedItem, bool PreviousValue );
public delegate void ZenmevelButtonSetItemMouseoverDelegate<ItemType>( ItemType Item );
#if DUPLICATE_DEFINITION
/// <summary>
/// Maps an item to what its button displays.
/// </summary>
public delegate ZenmevelGUIContent ZenmevelButtonSetItemToGUIContentDelegate<ItemType>( ItemType Item );
#endif
