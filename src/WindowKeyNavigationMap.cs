/*
	WindowKeyNavigationMap
	
	When it comes time to render a window, each of the controls also tell the KeyNavigationMap data about its position and size. Rough pseudo-coded outline:
        
    StartingColumn = 0; //in the upper left
    StartingRow = 0; //in the upper left
    NumberOfColumns = 1;
    NumberofRows = 1;
    IsDefaultControl = true; //in this case, because this is the very first control we're rendering!
    Map.AddControl(this, StartingColumn, StartingRow, NumberOfColumns, NumberofRows, IsDefaultControl);
    
    // For the next control:
    StartingColumn = 1;
    StartingRow = 0;
    IsDefaultControl = false; //not the default
    
    Map.AddControl(this, StartingColumn, StartingRow, NumberOfColumns, NumberofRows, IsDefaultControl);

    // Next:
    StartingColumn = 0;
    StartingRow = 1;
    IsDefaultControl = false;

    Map.AddControl(this, StartingColumn, StartingRow, NumberOfColumns, NumberofRows, IsDefaultControl);

    // Next:
    StartingColumn = 1;
    StartingRow = 1;
    IsDefaultControl = false; 

    Map.AddControl(this, StartingColumn, StartingRow, NumberOfColumns, NumberofRows, IsDefaultControl);


    Resulting Map:

    [ctl 1][ctl 2]
    [ctl 3][ctl 4]

	This data can then be queried later by the window based on user input, to determine which control should be selected next when the user presses left, right, up, or down.
*/

using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Keyboard-focus grid for one window. Rows are stored top to bottom and every row is padded to the
/// column count of row 0, so row 0's Count is the grid width.
/// </summary>
public class WindowKeyNavigationMap {
    private readonly List<List<WindowKeyNavigationMapEntry>> ControlsByPosition = new List<List<WindowKeyNavigationMapEntry>>();
    /// <summary>
    /// -1 means "not set". The default cell is the top-left cell of the last control added with
    /// IsDefaultControl.
    /// </summary>
    private int DefaultColumn = -1, DefaultRow = -1;
    /// <summary>
    /// -1 means no cursor yet; the getters below then fall back to the default cell.
    /// </summary>
    private int CurrentColumn = -1, CurrentRow = -1;

    /// <summary>
    /// Private so instances only come from Create.
    /// </summary>
    private WindowKeyNavigationMap() {
    }

    public static WindowKeyNavigationMap Create() {
        WindowKeyNavigationMap Result = new WindowKeyNavigationMap();
        return Result;
    }
    /// <summary>
    /// Returns null when neither a cursor nor a default exists. Empty padding cells also return
    /// null. Note that this adopts the default cell as the cursor as a side effect.
    /// </summary>
    public AbstractZenmevelControl GetCurrentControl() {
        if ( CurrentColumn == -1 || CurrentRow == -1 ) {
            CurrentColumn = DefaultColumn;
            CurrentRow = DefaultRow;
        }
        if ( CurrentColumn == -1 || CurrentRow == -1 ) return null;
        return ControlsByPosition[CurrentRow][CurrentColumn].Control; 
    }
    /// <summary>
    /// Returns None for a cell that is the top-left cell of its control, for an empty cell, and
    /// when there is no cursor.
    /// </summary>
    private WindowKeyNavigationDirection GetCurrentShuntingDirection() {
        if ( CurrentColumn == -1 || CurrentRow == -1 ) {
            CurrentColumn = DefaultColumn;
            CurrentRow = DefaultRow;
        }
        if ( CurrentColumn == -1 || CurrentRow == -1 ) return WindowKeyNavigationDirection.None;
        return ControlsByPosition[CurrentRow][CurrentColumn].ShuntingDirection; 
    }
    /// <summary>
    /// The wrap-around result is discarded here. GetControlExistsInDirectionWithoutWrappingAround
    /// uses it instead.
    /// </summary>
    public void MoveCursorInDirection(WindowKeyNavigationDirection Direction) {
        HelperActuallyDoCursorMovement(Direction, false);
    }
    /// <summary>
    /// Returns true if any step wrapped past an edge. When DoNotActuallyMoveCursor is set, the
    /// cursor is always restored, so this only previews the move.
    /// </summary>
    private bool HelperActuallyDoCursorMovement(WindowKeyNavigationDirection Direction, bool DoNotActuallyMoveCursor) {
        if ( CurrentColumn == -1 || CurrentRow == -1 ) {
            CurrentColumn = DefaultColumn;
            CurrentRow = DefaultRow;
        }
        // No cursor and no default: there is nothing to move from.
        if ( CurrentColumn == -1 || CurrentRow == -1 ) return false; //again, nothing at the moment

        bool DidWrapAround = false;
        
        AbstractZenmevelControl StartingControl = GetCurrentControl();
        int StartingRow = CurrentRow;
        int StartingColumn = CurrentColumn;


        WindowKeyNavigationDirection UseDirection = Direction;
        AbstractZenmevelControl NewControl = null;
        // This budget is shared by the search loop and the shunting loop. It stops an endless walk
        // when no other visible control exists in that line, for example a single-control row.
        int MaximumIterations = 100;
        // Keeps stepping past empty cells, past other cells of the control we started on, and past
        // hidden controls. Wrapping around an edge is allowed.
        while ( NewControl == null || NewControl == StartingControl || NewControl.IsVisible == false ) {
            if ( GetResultingPosition(UseDirection, ref CurrentRow, ref CurrentColumn) ) DidWrapAround = true;
            NewControl = GetCurrentControl();
            MaximumIterations -= 1;
            if ( MaximumIterations <= 0 ) break;
        }
        
        //now shunt around if we need to
        UseDirection = GetCurrentShuntingDirection();
        while ( UseDirection != WindowKeyNavigationDirection.None ) {
            if ( GetResultingPosition(UseDirection, ref CurrentRow, ref CurrentColumn) ) DidWrapAround = true;
            WindowKeyNavigationDirection NewDirectionToUse = GetCurrentShuntingDirection();
            if ( NewDirectionToUse != WindowKeyNavigationDirection.None ) UseDirection = NewDirectionToUse;
            else {
                if ( GetCurrentControl() != null )
                    break;
            }
            MaximumIterations -= 1;
            if ( MaximumIterations <= 0 ) break;
        }

        // If there is no control here, or this is only a preview, or we ended on the starting
        // control, the cursor goes back where it began.
        if ( GetCurrentControl() == null || DoNotActuallyMoveCursor || GetCurrentControl() == StartingControl ) {
            //ok, reset back to the start
            CurrentRow = StartingRow;
            CurrentColumn = StartingColumn;
        }

        return DidWrapAround;
    }
    /// <summary>
    /// Moves one cell and wraps at the edges. Example: with a width of 2, going Right from column 1
    /// gives column 0 and returns true. Left and Right read row 0, so the grid must have at least
    /// one row.
    /// </summary>
    private bool GetResultingPosition(WindowKeyNavigationDirection Direction, ref int FromRow, ref int FromColumn) {
        bool DidWrapAround = false;
        switch(Direction) {
            case WindowKeyNavigationDirection.None: break;
            case WindowKeyNavigationDirection.Up:
                FromRow = FromRow - 1;
                if ( FromRow < 0 ) {
                    DidWrapAround = true;
                    FromRow = ControlsByPosition.Count - 1;
                }
                break;
            case WindowKeyNavigationDirection.Right:
                FromColumn = FromColumn + 1;
                if ( FromColumn >= ControlsByPosition[0].Count ) {
                    DidWrapAround = true;
                    FromColumn = 0;
                }
                break;
            case WindowKeyNavigationDirection.Down:
                FromRow = FromRow + 1;
                if ( FromRow >= ControlsByPosition.Count ) {
                    DidWrapAround = true;
                    FromRow = 0;
                }
                break;
            case WindowKeyNavigationDirection.Left:
                FromColumn = FromColumn - 1;
                if ( FromColumn < 0 ) {
                    DidWrapAround = true;
                    FromColumn = ControlsByPosition[0].Count - 1;
                }
                break;
        }
        return DidWrapAround;
    }
    /// <summary>
    /// Marks every cell the control spans. Example: column 1, row 0, 2 columns by 1 row fills
    /// columns 1..2 and widens every row to 3 columns. Cells already taken by an earlier control
    /// are overwritten.
    /// </summary>
    public void AddControl( AbstractZenmevelControl Control, int StartingColumn, int StartingRow, int NumberOfColumns, int NumberOfRows, bool IsDefaultControl) {
        // Only zero is rejected here.
        if ( NumberOfRows == 0 || NumberOfColumns == 0 )
            throw new ArgumentException("<= 0 rows or columns");
        int EndingRow = StartingRow + NumberOfRows - 1;
        int EndingColumn = StartingColumn + NumberOfColumns - 1;
        //do we need to add rows?
        while ( ControlsByPosition.Count <= EndingRow )
            ControlsByPosition.Add( new List<WindowKeyNavigationMapEntry>() );
        // Width never shrinks: it is the larger of the current width and the span's right edge
        // plus one.
        int DesiredColumnCount = ControlsByPosition.Count <= 0 ? 0 : ControlsByPosition[0].Count;
        if ( DesiredColumnCount < EndingColumn + 1 ) DesiredColumnCount = EndingColumn + 1;
        for ( int i = 0; i < ControlsByPosition.Count; i += 1 ) {
            List<WindowKeyNavigationMapEntry> Row = ControlsByPosition[i];
            // New cells get the shared EmptyInstance, which has no control.
            while ( Row.Count < DesiredColumnCount )
                Row.Add( WindowKeyNavigationMapEntry.EmptyInstance );
        }

        // The top-left cell of the span is the anchor. It has no shunt, and it is the cell
        // recorded as default.
        bool IsFirstItem = true;
        for ( int r = StartingRow; r <= EndingRow; r += 1 ) {
            List<WindowKeyNavigationMapEntry> Row = ControlsByPosition[r];
            for ( int c = StartingColumn; c <= EndingColumn; c += 1 ) {
                //we already made sure the row is the correct size, but we just set these
                // to EmptyInstance, so we can directly set the entry
                WindowKeyNavigationMapEntry Entry;
                Entry.Control = Control;
                if ( IsFirstItem ) {
                    Entry.ShuntingDirection = WindowKeyNavigationDirection.None;
                    // If several controls pass IsDefaultControl, the last one added wins.
                    if ( IsDefaultControl ) {
                        DefaultRow = r;
                        DefaultColumn = c;
                    }
                    IsFirstItem = false;
                } else {
                    // On the span's top row, cells shunt left toward the anchor. Every lower row
                    // shunts up to the top row and then left, so any cell leads to the anchor.
                    if ( r == StartingRow ) { //we're on the top row ... move to the left
                        Entry.ShuntingDirection = WindowKeyNavigationDirection.Left;
                    } else { //not on the top row, move upwards
                        Entry.ShuntingDirection = WindowKeyNavigationDirection.Up;
                    }
                }
                Row[c] = Entry;
            }
        }
    }

    //if we hit something where we have already chosen what is to be highlighted/selected/etc
    public void SetColumnManually(int NewColumn) {
        CurrentColumn = NewColumn;
    }
    public void SetRowManually(int NewRow) {
        CurrentRow = NewRow;
    }

    /// <summary>
    /// Legend: * is an anchor cell, ^ &gt; v &lt; are shunt directions, _ is an empty cell, and ?
    /// is a shunt with no control.
    /// </summary>
    public void DebugLogState() {
        ZenmevelCharacterBuffer Buffer = new ZenmevelCharacterBuffer();
        for ( int y = 0; y < ControlsByPosition.Count; y++ ) {
            List<WindowKeyNavigationMapEntry> Row = ControlsByPosition[y];
            for ( int x = 0; x < Row.Count; x++ ) {
                WindowKeyNavigationMapEntry Entry = Row[x];
                if ( Entry.Control != null ) {
                    switch(Entry.ShuntingDirection) {
                        case WindowKeyNavigationDirection.None:
                            Buffer.Add('*');
                            break;
                        case WindowKeyNavigationDirection.Up:
                            Buffer.Add('^');
                            break;
                        case WindowKeyNavigationDirection.Right:
                            Buffer.Add('>');
                            break;
                        case WindowKeyNavigationDirection.Down:
                            Buffer.Add('v');
                            break;
                        case WindowKeyNavigationDirection.Left:
                            Buffer.Add('<');
                            break;
                    }
                } else if ( Entry.ShuntingDirection == WindowKeyNavigationDirection.None ) {
                    Buffer.Add('_');
                } else {
                    Buffer.Add('?');
                }
            }
            Buffer.Add('\n');
        }

        ZenmevelDebugging.ZenmevelDebugLog(Buffer.ToString(), Verbosity.Silent);
    }



    /// <summary>
    /// The preview does not move the cursor. It returns true only when reaching the next control
    /// needed no wrap past an edge. When there is no cursor at all, it also returns true.
    /// </summary>
    public bool GetControlExistsInDirectionWithoutWrappingAround(WindowKeyNavigationDirection Direction) {
        bool Result = HelperActuallyDoCursorMovement(Direction, true);
        return Result == false;
    }
}
