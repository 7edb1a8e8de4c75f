/*
 * Callback types for grid cell clicks and mouseovers by row and column, control mouseovers, and
 * string input. They also cover web-service results, lack of mouseover activity and toggle
 * changes. The input and toggle callbacks return bool.
 */
using UnityEngine;
using Ionic.Zlib;
using System.Xml.Serialization;

public delegate void ZenmevelGridClickDelegate( int RowIndex, int ColumnIndex );
public delegate void ZenmevelGridMouseoverDelegate( int RowIndex, int ColumnIndex );
public delegate void ZenmevelControlMouseoverDelegate();
public delegate bool ZenmevelProcessStringInputDelegate( string Input );
public delegate void ZenmevelHandleWebServiceResultDelegate( string ResultData );
public delegate void ZenmevelLackOfMouseoverActivityDelegate();
public delegate bool ZenmevelToggleChangedDelegate( bool NewValue );
