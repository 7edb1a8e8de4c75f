/*
 * Generic list delegates that map an item to a GUI style or GUI content, react to a mouseover, or
 * receive a new multi-selection.
 */
using System.Collections.Generic;

public delegate UnityEngine.GUIStyle ZenmevelGetGUIStyleForItemDelegate<ItemType>( ItemType Item );
public delegate void ZenmevelItemMouseoverDelegate<ItemType>( ItemType Item );
public delegate UnityEngine.GUIContent ZenmevelItemToGUIContentDelegate<ItemType>( ItemType Item );
public delegate void ZenmevelMultiSelectionChangedDelegate<ItemType>( IEnumerable<ItemType> NewSelection );
