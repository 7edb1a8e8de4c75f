/*
 * Turns mouse and keyboard input into game actions. It tracks cursor positions, held key binds and
 * three cursors (the mouse, a secondary keyboard cursor and a tertiary keyboard cursor), each tied
 * to a GameBoard. Clicks, drags and key presses become block direction changes, made directly on
 * blocks, or emissions, swaps, jumps and item uses, sent as GameCommands to the board host. Each
 * frame, CheckMouseInputFromGUI refreshes cursor positions, drives MouseMove, editor dragging and
 * map tooltips, and dispatches Unity mouse events to MouseDown and MouseUp. CheckInput brackets
 * Bindings.CheckKeys with per-frame hint-colour flags. AssignInputsToBoards decides which board
 * each cursor drives and must be rerun whenever the set of boards changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This class is everything related to mouse and keyboard input, and is mostly used on the Update thread.  Some small parts of it run 
/// on the graphics thread, specifically where it relates to the drawing of the mouse and cursors.  This class also knows about the everything to
/// do with actually sending those inputs to the GameBoard - which is in a way weird, since InputHandling is used in GUI contexts
/// and (potentially) the Theme Editor and Level Editor, where there isn't really a GameBoard in the way one might think of it.
/// 
/// One of the important things to know about KeyCode, the dropdown of which is used for all of the input binds that users can change,
/// is that they *do not* correspond to character codes.  Instead, they are less capable Unity codes that refer to keyboard keys instead
/// of actual characters, so anything that can input, say, a punctuation mark on any keyboard can report itself as Question when asked.
/// Now in part that's because you can't actually expect consistency in what character appears in a system when you press a particular
/// button, but it's nevertheless quite annoying.  
/// </summary>
public class InputHandling {
    public InputHandling() {
    }
    /// <summary>
    /// Shared instance. MouseDown's level-editor branch reads the Control state through Instance
    /// rather than this, so Ctrl-click removal only sees the key when the method runs on this same
    /// object.
    /// </summary>
    public static InputHandling Instance = new InputHandling();

    /// <summary>
    /// Use this when you want to turn off input but don't want to modify all the places that might otherwise accept 
    /// inputs, since this doesn't actually correspond to a key code at all.
    /// </summary>
    public const KeyCode KeyCode_MAX_VALUE = (KeyCode)409;

    public const int MOUSE_BUTTON_LEFT = 0;
    public const int MOUSE_BUTTON_RIGHT = 1;
    public const int MOUSE_BUTTON_MIDDLE = 2;

    #region Cursor area
    /// <summary>
    /// Always use these, not the built in Unity positions, whenever possible.  Use CursorZenmevelPointFullRaw in GUI contexts, where the mouse
    /// can be anywhere on the screen, and use CursorZenmevelPointOffsetRaw in card contexts, where the mouse position has been adjusted
    /// to point to the proper place on the map region.
    /// 
    /// If you're reading this, know that these are a bit confusing, in that they're all ZenmevelPoints.  The whole history of ZenmevelPoints is a
    /// bit odd - they were originally going to be a standin for true floats - but of course the game is now almost all integers, so they've
    /// kept that name, which is obviously a bit be confusing.
    /// </summary>
    public ZenmevelPoint CursorZenmevelPointFullRaw;
    /// <summary>
    /// Recomputed on every mouse move as the full screen point minus GameDisplay's EffectiveLeft
    /// and EffectiveTop. For example, a screen point of (500, 300) with a left of 100 and a top of
    /// 50 gives (400, 250). Map-node rectangles, palette rectangles and editor drags are all tested
    /// against this value.
    /// </summary>
    public ZenmevelPoint CursorZenmevelPointOffsetRaw;
    #endregion

    #region Variables
    /// <summary>
    /// One flag per KeyBind, indexed by (int)KeyBind and sized by KeyBind.Length. LogKeyDown sets
    /// entries to true. MoveSecondaryCursor and MoveTertiaryCursor read the drag binds from it, and
    /// MouseDown reads Control for multi-select.
    /// </summary>
    public bool[] ActiveKeyBinds = new bool[(int)KeyBind.Length];
    /// <summary>
    /// The GUIAlias system must eat the triggering input on the same frame, or the user will have difficult to diagnose
    /// issues where a GUIAlias would get eaten because it was being treated as input to go to the map (since GUI aliases
    /// are evaluated after the map clicky bits, not before)
    /// </summary>
    public List<KeyBind> KeyBindsActivatedByGUIAliasLastFrame = new List<KeyBind>();

    /// <summary>
    /// Indexed by (int)KeyCode. The length is the sentinel's value plus one, so KeyCode_MAX_VALUE
    /// itself is a valid index.
    /// </summary>
    public bool[] ActiveKeyboardKeyCodes = new bool[(int)KeyCode_MAX_VALUE + 1];

    /// <summary>
    /// Sprites picked in the theme editor. Without Control a click replaces the list with one
    /// sprite, and with Control it adds to it without duplicates. CheckMouseMove_ThemeEditor moves
    /// every sprite in the list together.
    /// </summary>
    public List<GameThemeSprite> SelectedSprites = new List<GameThemeSprite>();
    /// <summary>
    /// Set by MouseDown when an editor selection is made and cleared by MouseUp on left release. It
    /// is shared by the theme editor and the adventure editor.
    /// </summary>
    public bool DraggingItems = false;
    /// <summary>
    /// Anchor for editor drags. The drag handlers move items by the cursor's offset from it, then
    /// reset it to the cursor, so each update applies only the new movement.
    /// </summary>
    public ZenmevelPoint DragBeginZenmevelPoint = ZenmevelPoint.Create( 0, 0 );
    public List<AdventureMapNode> SelectedMapNodes = new List<AdventureMapNode>();
    /// <summary>
    /// Starts false. Until it is true, OnKeyDownFirst handles only Debug, the translation export
    /// and Escape, and returns before chat, editor and gameplay binds.
    /// </summary>
    public bool CanDoFullInputCheck = false;

    /// <summary>
    /// The item armed on the mouse cursor, or null. It is loaded by palette clicks or by palette
    /// keys when the keyboard cursor is idle on the mouse's board, and used by the next left click
    /// on a board.
    /// </summary>
    public UsableItemDefinition UsableItemLoadedIntoPrimaryCursor = null;
    /// <summary>
    /// Palette slot of the armed mouse item, or -1 when nothing is armed. It is reset together with
    /// the item at every site that clears it.
    /// </summary>
    public int UsableItemLoadedIntoPrimaryCursorPaletteIndex = -1;
    private UsableItemDefinition usableItemLoadedIntoSecondaryCursor = null; //notice that by default this is null.  This means the secondary cursor is off/not installed.
    public int UsableItemLoadedIntoSecondaryCursorPaletteIndex = -1;
    /// <summary>
    /// Null means the secondary cursor carries no item, so it drives BoardSecondaryKeyboard. When
    /// it is set, moves and item use go to BoardSecondaryKeyboard_ForItemUse instead.
    /// </summary>
    public UsableItemDefinition UsableItemLoadedIntoSecondaryCursor {
        get {
            return this.usableItemLoadedIntoSecondaryCursor;
        }
        set {
            // On loading into an empty cursor, or on unloading, the item-use board snaps back to
            // the cursor's own board. Swapping one loaded item for another keeps whatever board
            // the player switched to. Writes through the backing field by ref, as TryUseItem does,
            // skip this reset.
            if ( this.usableItemLoadedIntoSecondaryCursor == null || value == null )
                this.BoardSecondaryKeyboard_ForItemUse = this.BoardSecondaryKeyboard;

            this.usableItemLoadedIntoSecondaryCursor = value;
        }
    }

    private UsableItemDefinition usableItemLoadedIntoTertiaryCursor = null; //notice that by default this is null.  This means the tertiary cursor is off/not installed.
    public int UsableItemLoadedIntoTertiaryCursorPaletteIndex = -1;
    public UsableItemDefinition UsableItemLoadedIntoTertiaryCursor
    {
        get
        {
            return this.usableItemLoadedIntoTertiaryCursor;
        }
        set
        {
            // The same rule as the secondary setter: loading from empty or unloading resets
            // BoardTertiaryKeyboard_ForItemUse to BoardTertiaryKeyboard.
            if ( this.usableItemLoadedIntoTertiaryCursor == null || value == null )
                this.BoardTertiaryKeyboard_ForItemUse = this.BoardTertiaryKeyboard;

            this.usableItemLoadedIntoTertiaryCursor = value;
        }
    }

    /// <summary>
    /// The board that mouse clicks and drags act on. It is assigned by AssignInputsToBoards, and in
    /// the level editor CheckMouseInputFromGUI falls back to the current board when this is still
    /// null.
    /// </summary>
    public GameBoard BoardMouse = null;
    public GameBoard BoardSecondaryKeyboard = null;
    public GameBoard BoardTertiaryKeyboard = null;

    /// <summary>
    /// Where a loaded keyboard item is aimed. It can differ from the keyboard's own board after a
    /// board-switch key or after the cursor wraps past a left or right edge while an item is
    /// loaded.
    /// </summary>
    public GameBoard BoardSecondaryKeyboard_ForItemUse = null;
    public GameBoard BoardTertiaryKeyboard_ForItemUse = null;

	/// <summary>
	/// Name of the level whose preview tooltip should stay up outside the adventure screens.
	/// CheckMouseInputFromGUI nulls it after every mouse-move check, so whoever shows such a
	/// preview must set it again on each update to keep the tooltip visible.
	/// </summary>
	public string LevelFileNameForLevelPreviewTooltip = null;

	/// <summary>
	/// Set by TrySetHintColorFor*Cursor during the key pass, and reset at the start of CheckInput.
	/// When it is still false after CheckKeys, the keyboard board's hint colour is cleared. When it
	/// is true, keyboard direction changes only touch blocks matching the hint colour.
	/// </summary>
	private bool SecondaryCursorTriedToSetHintColorThisFrame = false;
	private bool TertiaryCursorTriedToSetHintColorThisFrame = false;

    /// <summary>
    /// Row and column under the mouse, left at -1 until MouseMove first records a position. Mark
    /// keys, the level-editor set-direction keys and idle keyboard cursors that share the mouse's
    /// board act on this cell.
    /// </summary>
    private int LastMouseMove_NonSim_BoardColumnIndex = -1;
    private int LastMouseMove_NonSim_BoardRowIndex = -1;

	#endregion

    #region Input detection
    /// <summary>
    /// Runs the keyboard pass for one frame. It does nothing while the Steam overlay is up or
    /// before settings and bindings exist.
    /// </summary>
    public void CheckInput() {
        if ( SteamworksController.IsOverlayActive )
            return;

        if ( Game.Instance.GameSettings != null && Game.Instance.GameSettings.Bindings != null ) {
			// These flags must be false before CheckKeys, because handlers that run during that
			// call set them. The checks after CheckKeys then tell whether any key touched the hint
			// colour this frame.
			SecondaryCursorTriedToSetHintColorThisFrame = false;
			TertiaryCursorTriedToSetHintColorThisFrame = false;

			Game.Instance.GameSettings.Bindings.CheckKeys();

			// If no secondary key claimed the hint colour this frame, the board is not aiming an
			// item elsewhere, and no mouse drag colour is active, the leftover hint colour is
			// removed. The mouse-drag check keeps a right-drag's hint when both cursors share a
			// board.
			if(!SecondaryCursorTriedToSetHintColorThisFrame)
			{
				if ( BoardSecondaryKeyboard != null && BoardSecondaryKeyboard == BoardSecondaryKeyboard_ForItemUse && BoardSecondaryKeyboard.MouseDraggingColor == null )
					BoardSecondaryKeyboard.HintColor = null;
			}

			if(!TertiaryCursorTriedToSetHintColorThisFrame)
			{
				if ( BoardTertiaryKeyboard != null && BoardTertiaryKeyboard == BoardTertiaryKeyboard_ForItemUse && BoardTertiaryKeyboard.MouseDraggingColor == null )
					BoardTertiaryKeyboard.HintColor = null;
			}
		}
    }

    /// <summary>
    /// This is called shortly after the game window regains focus, to clear any keys that were in the process of
    /// being pressed but still registering on input
    /// </summary>
    public void ClearAllInputDueToHavingRecentlyRegainedFocus() {
        // Clears held binds, GUI-alias binds and raw key states, so keys released while the window
        // was unfocused do not stay stuck down.
        for ( int ind = 0; ind < ActiveKeyBinds.Length; ind++ )
            ActiveKeyBinds[ind] = false;
        
        KeyBindsActivatedByGUIAliasLastFrame.Clear();

		for(int ind = 0;ind < ActiveKeyboardKeyCodes.Length;ind++)
			ActiveKeyboardKeyCodes[ind] = false;
	}

    /// <summary>
    /// MUST be run before anything else is running, because mouse clicks need to be checked by the GUIManager for click throughs before
    /// the other game stuff
    /// </summary>
    public void CheckMouseInputFromGUI() {
        // Update returns true only when the mouse moved, so position refresh, drag handling and
        // tooltips run only on movement. The click handling below runs on every call.
        if ( ZenmevelMouseInput.NonGUIInstance.Update() ) {
            /* we're still alive after Update() returned... this indicates that the mouse moved... we didn't used to have this at all 
             * b/c it caused some performance issues, but should be okay, because we moved from an expensive thing like UNITY GUI below 
             * to our own GUI
             */
            this.CursorZenmevelPointFullRaw = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;
            // The offset point strips the display's left and top margins so it lines up with board
            // and map coordinates, which is what every board and map test below uses.
            this.CursorZenmevelPointOffsetRaw = ZenmevelPoint.Create( this.CursorZenmevelPointFullRaw.X - GameDisplay.Instance.EffectiveLeft, this.CursorZenmevelPointFullRaw.Y - GameDisplay.Instance.EffectiveTop );
            // Every board converts the same offset point into its own simulation coordinates.
            // MouseMove and MouseDown read BoardMouse.MouseCursorZenmevelPointSim from this, so it
            // has to happen before them.
            foreach ( GameBoard board in Game.Instance.GameBoards )
                board.MouseCursorZenmevelPointSim = board.ConvertRawZenmevelPointToSimZenmevelPoint( this.CursorZenmevelPointOffsetRaw );
            // The level editor may never call AssignInputsToBoards, so the current board is
            // adopted as the mouse board there.
            if ( BoardMouse == null ) {
                if ( Game.Instance.CurrentGameBoard != null && Game.Instance.GameMode == GameMode.LevelEditor )
                    BoardMouse = Game.Instance.CurrentGameBoard;
            }
            if ( BoardMouse != null )
                MouseMove();

            if ( Game.Instance.GameMode == GameMode.ThemeEditor && Game.Instance.CurrentTheme != null && !ThemeEditorPalette.Instance.IsTestingTheme )
                CheckMouseMove_ThemeEditor();

            if ( Game.Instance.GameMode == GameMode.AdventureEditor && Game.Instance.CurrentAdventure != null )
                CheckMouseMove_AdventureEditor();

            //Tooltip viz: Automatically hide the tooltip visual if not hovering:
            if ( AdventureMapNodeTooltipDisplay.Instance.IsVisible ) {
                //never on this screen if this is false, so might as well not waste the cycles here either
                if ( ( Game.Instance.GameMode == GameMode.Adventure || Game.Instance.GameMode == GameMode.AdventureEditor )
                    && !Game.Instance.IsMenuShowing ) {
                    // Outside menus on the adventure screens, the tooltip closes as soon as the
                    // cursor is no longer inside its node's rectangle, computed with the current
                    // map offset.
                    if ( AdventureMapNodeTooltipDisplay.Instance.CurrentMapNode == null
                        || !Game.Instance.CurrentAdventure.GetZenmevelRectangleForNode( AdventureMapNodeTooltipDisplay.Instance.CurrentMapNode, GameDisplay.Instance.CurrentAdventureMapOffset ).ContainsPoint( CursorZenmevelPointOffsetRaw ) ) {
                        AdventureMapNodeTooltipDisplay.Instance.Hide();
                    }
                } else { //currently showing something weird... whatever that is, hide it, since we don't have the capability to check
                    // Elsewhere, the only tooltip kept is a level preview whose level's FileName
                    // matches LevelFileNameForLevelPreviewTooltip. Any other tooltip is hidden.
                    if ( LevelFileNameForLevelPreviewTooltip == null
                        || AdventureMapNodeTooltipDisplay.Instance.CurrentLevel == null
                        || AdventureMapNodeTooltipDisplay.Instance.CurrentLevel.FileName != LevelFileNameForLevelPreviewTooltip ) {
                        AdventureMapNodeTooltipDisplay.Instance.Hide();
                    }

                    //won't get cleared in the popup, because it clears itself in the fast loop on not-hovered-anymore
                    LevelFileNameForLevelPreviewTooltip = null;
                }
            }

            //Tooltip viz: Node tooltips: Attempt to trigger them if appropriate 
            if ( Game.Instance.GameMode == GameMode.Adventure
                && Game.Instance.CurrentAdventure != null
                && Game.Instance.RunStatus == RunStatus.Running
                && !Game.Instance.IsMenuShowing ) {
                // Re-evaluates hover for every map node while an adventure is running. A tooltip
                // opens only over a revealed node, more than 10 units from the left and right
                // edges of the display width, with a level set, no popup blocking input, and a
                // level that resolves to a loadable file.
                foreach ( AdventureMapNode node in Game.Instance.CurrentAdventure.MapNodes ) {
                    // Reset before the revealed check, so hidden nodes and nodes not under the
                    // cursor both end up false for this update.
                    node.HadMouseOverOnLastUpdate = false;

                    if ( node.CurrentState == AdventureMapNodeMarkerState.NOT_REVEALED )
                        continue; //can't see these, dude
                    
                    if ( Game.Instance.CurrentAdventure.GetZenmevelRectangleForNode( node, GameDisplay.Instance.CurrentAdventureMapOffset ).ContainsPoint( CursorZenmevelPointOffsetRaw ) ) {
                        node.HadMouseOverOnLastUpdate = true;

                        //first, check if we've already got the tooltip open, in which case we don't need to do anything
                        if ( AdventureMapNodeTooltipDisplay.Instance.IsVisible )
                            continue;

                        //check if we're close to the edge of the play area; if so, don't show, because it could look terrible
                        if ( CursorZenmevelPointOffsetRaw.X < 10 
                            || CursorZenmevelPointOffsetRaw.X > GameDisplay.Instance.ActualWidth - 10 )
                            continue;

                        //before moving on, check if we have a LevelSet.  Adventures without one are assumed to be
                        //the old hard coded sort that don't report levels in this way
                        GameLevelSet set = Game.Instance.CurrentAdventure.LevelSet;
                        // Adventures without a level set have no level ids to resolve, so no
                        // preview is possible for them.
                        if ( set == null )
                            continue; //no level set, so no level to preview - skip

                        //we're not showing yet, but we should be...!  So, we need to trigger it to show...!
                        if ( ZenmevelGUIManager.Instance.GetIsPopupBlockingOtherInput() )
                            continue; //popup preventing other input.  Could be, e.g., the Sub Level Menu popup id, so don't try to preview...

                        string levelID = node.GetDefaultLevel();
                        if ( levelID == null || levelID == "" )
                            continue; //no level ID, so we can't load a preview, it's just not possible - skip

                        string levelPathToLoad = set.GetLevelFilePathRelativeToApplicationDataFolder( levelID );
                        if ( levelPathToLoad == null || levelPathToLoad == "" )
                            continue; //no level file path, so we can't load a preview there either, so we can't show this - skip

                        // The preview board is loaded from disk on each hover update that reaches
                        // here. The earlier IsVisible check stops repeat loads once a tooltip is
                        // open, and a failed load returns null and is skipped.
                        GameBoard boardPreview = GameBoard.Load(0, levelPathToLoad, false, false );
                        if ( boardPreview == null )
                            continue; //not able to load the level, so skip

                        //if we made it here ... whheeeeew .... we're amost able to show!
                        AdventureMapNodeTooltipDisplay.Instance.Show( node, boardPreview, CursorZenmevelPointOffsetRaw.X, CursorZenmevelPointOffsetRaw.Y );
                    }
                }
            }
        }

        // Event.current is Unity's GUI event, so the click section below only reacts when this
        // runs while a mouse event is being processed.
        if ( !Event.current.isMouse )
            return;

        if ( Event.current.type == EventType.MouseDown ) {
            // A press outside an expanded dropdown's window bounds closes it before the click is
            // dispatched.
            if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null
                && ZenmevelGUIManager.Instance.ExpandedDropdownWindowID != -1
                && !ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds.Contains( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.ToVector2() ) ) {
                ZenmevelGUIManager.Instance.CloseExpandedDropdown();
            }

            // A press counts for the game only if the cursor is outside GUI windows now and was
            // outside them on the previous update, so a click that lands just as a window closes
            // is not passed to the board.
            if ( !ZenmevelMouseInput.NonGUIInstance.InsideGUIWindow
                && !ZenmevelMouseInput.NonGUIInstance.PreviousUpdateWasInsideGUIWindow
                && ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() != ClickType.Unrecognized ) {
                switch ( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() ) {
                    case ClickType.Left:
                        ZenmevelMouseInput.NonGUIInstance.LeftBeingHeldDown = true;
                        break;
                    case ClickType.Right:
                        ZenmevelMouseInput.NonGUIInstance.RightBeingHeldDown = true;
                        break;
                    case ClickType.Middle:
                        ZenmevelMouseInput.NonGUIInstance.MiddleBeingHeldDown = true;
                        break;
                    default:
                        break;
                }
                // A clickCount above 1 marks a double click. MouseDown receives this flag but does
                // not read it.
                MouseDown( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType(), Event.current.clickCount > 1 );
            }
        }
        // Releases are not checked against GUI windows. Whenever a MouseUp has a recognised
        // button, the held flag clears and MouseUp runs, so drags end even when the button is
        // released over a window.
        if ( Event.current.type == EventType.MouseUp
            && ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() != ClickType.Unrecognized ) {
            switch ( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() ) {
                case ClickType.Left:
                    ZenmevelMouseInput.NonGUIInstance.LeftBeingHeldDown = false;
                    break;
                case ClickType.Right:
                    ZenmevelMouseInput.NonGUIInstance.RightBeingHeldDown = false;
                    break;
                case ClickType.Middle:
                    ZenmevelMouseInput.NonGUIInstance.MiddleBeingHeldDown = false;
                    break;
                default:
                    break;
            }

            MouseUp( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType(), Event.current.clickCount > 1 );
        }
    }

    /// <summary>
    /// Unlike the focus-regain clear, this keeps KeyBindsActivatedByGUIAliasLastFrame.
    /// </summary>
    public void ClearKeyDowns() {
        for ( int ind = 0; ind < ActiveKeyBinds.Length; ind++ )
            ActiveKeyBinds[ind] = false;

        for ( int ind = 0; ind < ActiveKeyboardKeyCodes.Length; ind++ )
            ActiveKeyboardKeyCodes[ind] = false;
    }
    #endregion

    #region Key down
    /// <summary>
    /// This is where the no modifiers part of the RemapInputs call eventually resolves.
    /// </summary>
    /// <param name="Bind"></param>
    public void LogKeyDown( KeyBind Bind ) {
        //some things can happen while popups are visible, but those are rare
        switch ( Bind ) {
            // Control is recorded before the menu check, so Ctrl-based multi-select and shift
            // tests still see it while a menu is open. Every other bind is dropped while a menu
            // shows.
            case KeyBind.Control:
                ActiveKeyBinds[(int)Bind] = true;
                break; //control is allowed so we can test shift states while stuff is visible
            default:
                //don't need to do anything - 
                break;
        }

        if ( Game.Instance.IsMenuShowing )
            return;

        ActiveKeyBinds[(int)Bind] = true;

        switch ( Bind ) {
            // Drag keys only need to be marked as held, which was done just above.
            // RecordSecondaryCursorActivity is called to keep the cursor visible, and its return
            // value is ignored.
            case KeyBind.SecondaryBlockDrag:
                RecordSecondaryCursorActivity( Bind, false, true );
				TrySetHintColorForSecondaryCursor();
				break;
            case KeyBind.SecondaryBlockReverseDrag:
                RecordSecondaryCursorActivity( Bind, false, true );
				TrySetHintColorForSecondaryCursor();
				break;
            case KeyBind.SecondaryCursorMoveUp:
                // Moves here pass false for both flags, so they are throttled by KeyboardSpeed.
                // With a speed of 3, a move at cycle 100 blocks this path until cycle 103.
                // OnKeyDownFirst moves the cursor without this delay.
                if ( RecordSecondaryCursorActivity( Bind, false, false ) )
                    MoveSecondaryCursor( KeyboardCursorDirection.UP );
                break;
            case KeyBind.SecondaryCursorMoveDown:
                if ( RecordSecondaryCursorActivity( Bind, false, false ) )
                    MoveSecondaryCursor( KeyboardCursorDirection.DOWN );
                break;
            case KeyBind.SecondaryCursorMoveLeft:
                if ( RecordSecondaryCursorActivity( Bind, false, false ) )
                    MoveSecondaryCursor( KeyboardCursorDirection.LEFT );
                break;
            case KeyBind.SecondaryCursorMoveRight:
                if ( RecordSecondaryCursorActivity( Bind, false, false ) )
                    MoveSecondaryCursor( KeyboardCursorDirection.RIGHT );
                break;
            // Direction keys point the block under the active cursor, then claim the hint colour
            // so that CheckInput does not clear it this frame.
            case KeyBind.SecondarySetDirectionUp:
            case KeyBind.SecondarySetDirectionDown:
            case KeyBind.SecondarySetDirectionLeft:
            case KeyBind.SecondarySetDirectionRight:
                HandleSecondarySetDirectionInput( Bind );
				TrySetHintColorForSecondaryCursor();
				break;
            case KeyBind.TertiaryBlockDrag:
                RecordTertiaryCursorActivity( Bind, false, true );
				TrySetHintColorForTertiaryCursor();
				break;
            case KeyBind.TertiaryBlockReverseDrag:
                RecordTertiaryCursorActivity( Bind, false, true );
				TrySetHintColorForTertiaryCursor();
				break;
            case KeyBind.TertiaryCursorMoveUp:
                if ( RecordTertiaryCursorActivity( Bind, false, false ) )
                    MoveTertiaryCursor( KeyboardCursorDirection.UP );
                break;
            case KeyBind.TertiaryCursorMoveDown:
                if ( RecordTertiaryCursorActivity( Bind, false, false ) )
                    MoveTertiaryCursor( KeyboardCursorDirection.DOWN );
                break;
            case KeyBind.TertiaryCursorMoveLeft:
                if ( RecordTertiaryCursorActivity( Bind, false, false ) )
                    MoveTertiaryCursor( KeyboardCursorDirection.LEFT );
                break;
            case KeyBind.TertiaryCursorMoveRight:
                if ( RecordTertiaryCursorActivity( Bind, false, false ) )
                    MoveTertiaryCursor( KeyboardCursorDirection.RIGHT );
                break;
            case KeyBind.TertiarySetDirectionUp:
            case KeyBind.TertiarySetDirectionDown:
            case KeyBind.TertiarySetDirectionLeft:
            case KeyBind.TertiarySetDirectionRight:
                HandleTertiarySetDirectionInput( Bind );
				TrySetHintColorForTertiaryCursor();
				break;

		}
    }

    /// <summary>
    /// Sets the flag first, whether or not a colour is applied, so CheckInput keeps any existing
    /// hint. It seeds the hint only when none is set and the keyboard board is not aiming an item
    /// at another board.
    /// </summary>
    private void TrySetHintColorForSecondaryCursor()
    {
        SecondaryCursorTriedToSetHintColorThisFrame = true;

		if ( BoardSecondaryKeyboard != null
			&& BoardSecondaryKeyboard == this.BoardSecondaryKeyboard_ForItemUse
			&& BoardSecondaryKeyboard.HintColor == null ) {
			Block block = BoardSecondaryKeyboard.GetPrimaryBlockOnCell( SecondaryCursorRow, SecondaryCursorColumn );
			if ( block != null ) {
				BoardSecondaryKeyboard.HintColor = block.BlockColor;
				// Colours that match everything are not used as hints, so the hint stays null over
				// those blocks.
				if ( BoardSecondaryKeyboard.HintColor != null && BoardSecondaryKeyboard.HintColor.MatchesAll )
					BoardSecondaryKeyboard.HintColor = null; //don't bother for gray colors
			}
		}
	}

	private void TrySetHintColorForTertiaryCursor()
	{
		TertiaryCursorTriedToSetHintColorThisFrame = true;

		if ( BoardTertiaryKeyboard != null
			&& BoardTertiaryKeyboard == this.BoardTertiaryKeyboard_ForItemUse
			&& BoardTertiaryKeyboard.HintColor == null ) {
			Block block = BoardTertiaryKeyboard.GetPrimaryBlockOnCell( TertiaryCursorRow, TertiaryCursorColumn );
			if ( block != null ) {
				BoardTertiaryKeyboard.HintColor = block.BlockColor;
				if ( BoardTertiaryKeyboard.HintColor != null && BoardTertiaryKeyboard.HintColor.MatchesAll )
					BoardTertiaryKeyboard.HintColor = null; //don't bother for gray colors
			}
		}
	}
    #endregion

    #region Handing Key down events
    /// <summary>
    /// Only called for fresh presses, so it advances the current cutscene by one segment per press.
    /// </summary>
    public void OnAnyKeyDown() {
        //this only fires if you actually press a new key, because auto repeat keys don't trigger the Unity events that
        //cause this to be called with it->isKey and Event.current.type = EventType.KeyDown
        if ( Game.Instance.CurrentScene != null )
            Game.Instance.CurrentScene.TriggerNextSegment();
    }

    /// <summary>
    /// This generally does not fire for any keys that are actively in use by
    /// KeyDown and KeyUp - other than the Escape key, which doesn't add an entry into
    /// ActiveKeyBinds.
    /// </summary>
    /// <param name="Bind"></param>
    public void OnKeyDownFirst( KeyBind Bind ) {

		// These binds are handled even before CanDoFullInputCheck or run status allow anything
		// else, so Escape can always open or close menus.
		switch ( Bind ) {
			case KeyBind.Debug:
				// The first Debug press clears any visible debug text. Once the text is empty,
				// Debug toggles debug output on and off.
				if ( GameDisplay.Instance.DebugText != "" )
					GameDisplay.Instance.DebugText = "";
				else
					GameDisplay.Instance.DebugOutputOn = !GameDisplay.Instance.DebugOutputOn;
				break;
			case KeyBind.ExportDynamicTextForTranslation:
				Language.ExportAllRuntimeDataTextToLocalizationFileForTranslation();
				break;
			case KeyBind.Escape:
				this.btnMainMenu_MouseDown();
				break;
			case KeyBind.LeftClickActsAsRightClick_UKB1:
				//not used
				break;
			default:
				break;
		}

		// Everything after this point needs full input checking.
		if ( !CanDoFullInputCheck )
			return;

        switch ( Bind ) {
            // Chat opens even while a menu is showing, because the menu check comes after it.
            case KeyBind.OpenChatPopup:
                if ( !ChatPopup.Instance.IsVisible ) {
                    ChatPopup.Instance.Show();
                }
                break;
            default:
                break;
        }

        if ( Game.Instance.IsMenuShowing )
            return; //allow closing of the menu, but don't process any other inputs

        #region Editor Stuff
        if ( Game.Instance.GameMode == GameMode.LevelEditor
            || Game.Instance.GameMode == GameMode.ThemeEditor ) {
            //editor
            switch ( Bind ) {
                // Level saves are limited to one current board. Theme saves happen in the theme
                // editor whatever the board count.
                case KeyBind.EditorSave:
                    if ( Game.Instance.CurrentGameBoard != null && Game.Instance.GameBoards.Count == 1 ) { //don't try this in other modes
                        if ( Game.Instance.GameMode == GameMode.LevelEditor )
							Game.Instance.CurrentGameBoard.Save( true );
                    }
                    if ( Game.Instance.GameMode == GameMode.ThemeEditor )
                        Game.Instance.CurrentTheme.Save( true );
                    break;
            }
        }
        #endregion Editor stuff
        
        // Gameplay binds below need the game to be running or paused.
        if ( Game.Instance.RunStatus != RunStatus.Running && Game.Instance.RunStatus != RunStatus.Paused )
            return; //now under no condition acceptable at all except those noted!

        switch ( Bind ) {
            // The debug cycle count is allowed only in offline play with auto-mute on, in
            // level-editor test, or on a Puzzle board. Otherwise three localized messages explain
            // the refusal.
            case KeyBind.DebugMustAuthCyclesIncrement:
                if ( Game.Instance.CurrentGameBoard != null && !NetworkHandling.Instance.IsNetworkPlay
                    && ( Game.Instance.GameSettings.AutoMuteSound
                        || Game.Instance.GameMode == GameMode.LevelEditorTest
                        || Game.Instance.CurrentGameBoard.GameStyles.Contains( GameStyle.Puzzle )
                       )
                   ) {
                    // The count cycles through 0 to 5: from 5 it goes to 6 and is reset to 0.
                    Game.Instance.CurrentGameBoard.MustAuthorizeCycleCount++;
                    if ( Game.Instance.CurrentGameBoard.MustAuthorizeCycleCount > 5 )
                        Game.Instance.CurrentGameBoard.MustAuthorizeCycleCount = 0;
                } else {
                    ZenmevelGUIManager.Instance.AddMessage( Language.Current.GetValue( "CannotChangeDebugAuthCycles1" ), false );
                    ZenmevelGUIManager.Instance.AddMessage( Language.Current.GetValue( "CannotChangeDebugAuthCycles2" ), false );
                    ZenmevelGUIManager.Instance.AddMessage( Language.Current.GetValue( "CannotChangeDebugAuthCycles3" ), false );
                }
                break;
            case KeyBind.DebugAuthCycles:
                // Adds the current MustAuthorizeCycleCount to the authorized cycles, under the
                // same offline and mode conditions as the increment key.
                if ( Game.Instance.CurrentGameBoard != null && !NetworkHandling.Instance.IsNetworkPlay
                    && ( Game.Instance.GameSettings.AutoMuteSound
                        || Game.Instance.GameMode == GameMode.LevelEditorTest
                        ||  Game.Instance.CurrentGameBoard.GameStyles.Contains( GameStyle.Puzzle )
                       ) )
                    Game.Instance.CurrentGameBoard.AuthorizedCycles += Game.Instance.CurrentGameBoard.MustAuthorizeCycleCount;
                else {
                    ZenmevelGUIManager.Instance.AddMessage( Language.Current.GetValue( "CannotChangeDebugAuthCycles1" ), false );
                    ZenmevelGUIManager.Instance.AddMessage( Language.Current.GetValue( "CannotChangeDebugAuthCycles2" ), false );
                    ZenmevelGUIManager.Instance.AddMessage( Language.Current.GetValue( "CannotChangeDebugAuthCycles3" ), false );
                }
                break;
            case KeyBind.SimSpeedPlus:
                // When auto-mute is off and the mode is not level editor test, a current Puzzle
                // board is required.
                if ( Game.Instance.GameSettings.AutoMuteSound
                    || Game.Instance.GameMode == GameMode.LevelEditorTest
                    || ( Game.Instance.CurrentGameBoard != null && Game.Instance.CurrentGameBoard.GameStyles.Contains( GameStyle.Puzzle ) ) ) {
                    // Game speed is clamped to the range -10 to 10. A host broadcasts the new
                    // speed to all clients, and a client reports it to the server.
                    GameLoop.Instance.GameSpeed++;
                    if ( GameLoop.Instance.GameSpeed > 10 )
                        GameLoop.Instance.GameSpeed = 10;
                    if ( NetworkHandling.Instance.IsNetworkPlay ) {
                        if ( NetworkServerWrapper.Instance.IsServerRunning )
                            NetworkServerWrapper.Instance.SendGlobalMessage( false, NetworkMessageType.C_ReportSimSpeedChange, GameLoop.Instance.GameSpeed.ToString() );
                        else if ( NetworkClientWrapper.Instance.IsClientRunning )
                            NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_ReportSimSpeedChange, GameLoop.Instance.GameSpeed.ToString() );
                    }
                } else {
                    ZenmevelGUIManager.Instance.AddMessage( Language.Current.GetValue( "CannotChangeSimSpeed1" ), false );
                    ZenmevelGUIManager.Instance.AddMessage( Language.Current.GetValue( "CannotChangeSimSpeed2" ), false );
                }
                break;
            case KeyBind.SimSpeedMinus:
                if ( Game.Instance.GameSettings.AutoMuteSound
                    || Game.Instance.GameMode == GameMode.LevelEditorTest
                    || ( Game.Instance.CurrentGameBoard != null && Game.Instance.CurrentGameBoard.GameStyles.Contains( GameStyle.Puzzle ) ) ) {
                    GameLoop.Instance.GameSpeed--;
                    if ( GameLoop.Instance.GameSpeed < -10 )
                        GameLoop.Instance.GameSpeed = -10;
                    if ( NetworkHandling.Instance.IsNetworkPlay ) {
                        if ( NetworkServerWrapper.Instance.IsServerRunning )
                            NetworkServerWrapper.Instance.SendGlobalMessage( false, NetworkMessageType.C_ReportSimSpeedChange, GameLoop.Instance.GameSpeed.ToString() );
                        else if ( NetworkClientWrapper.Instance.IsClientRunning )
                            NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_ReportSimSpeedChange, GameLoop.Instance.GameSpeed.ToString() );
                    }
                } else {
                    ZenmevelGUIManager.Instance.AddMessage( Language.Current.GetValue( "CannotChangeSimSpeed1" ), false );
                    ZenmevelGUIManager.Instance.AddMessage( Language.Current.GetValue( "CannotChangeSimSpeed2" ), false );
                }
                break;
			case KeyBind.HintsModeToggle:
				// All boards are set to the opposite of the current board's hint mode, so boards
				// that had drifted apart end up in the same state.
				if ( Game.Instance.CurrentGameBoard != null ) {
					if ( Game.Instance.CurrentGameBoard.IsHintsMode ) {
						foreach ( GameBoard board in Game.Instance.GameBoards ) {
							board.IsHintsMode = false;
						}
					} else {
						foreach ( GameBoard board in Game.Instance.GameBoards ) {
							board.IsHintsMode = true;
						}
					}
				}
				break;
			case KeyBind.SecondaryBlockEmit:
                // With an item loaded, emit first tries to use it at the keyboard cell on the
                // item-use board. If the use succeeds, the method returns, so neither emission nor
                // the activity record happens.
                if ( UsableItemLoadedIntoSecondaryCursor != null ) {
                    if ( TryUseItem( BoardSecondaryKeyboard_ForItemUse, BoardSecondaryKeyboard, SecondaryCursorColumn, SecondaryCursorRow, ref usableItemLoadedIntoSecondaryCursor, ref UsableItemLoadedIntoSecondaryCursorPaletteIndex, true ) )
                        return;
                }

                // The emit targets the keyboard's own board even when the cursor is aimed at
                // another board for items.
                TryEmit( BoardSecondaryKeyboard, SecondaryCursorRow, SecondaryCursorColumn, true );

                RecordSecondaryCursorActivity( Bind, true, true );
                break;
            case KeyBind.UseItemPaletteSlot_1:
            case KeyBind.UseItemPaletteSlot_2:
            case KeyBind.UseItemPaletteSlot_3:
            case KeyBind.UseItemPaletteSlot_4:
            case KeyBind.UseItemPaletteSlot_5:
                // A missing or finished keyboard board aborts the whole key handler.
                if ( BoardSecondaryKeyboard == null || BoardSecondaryKeyboard.IsGameOver )
                    return;
                // Slot binds 1 to 5 map to palette indices 0 to 4.
                int palleteIndex = 0;
                switch ( Bind ) {
                    case KeyBind.UseItemPaletteSlot_1: palleteIndex = 0; break;
                    case KeyBind.UseItemPaletteSlot_2: palleteIndex = 1; break;
                    case KeyBind.UseItemPaletteSlot_3: palleteIndex = 2; break;
                    case KeyBind.UseItemPaletteSlot_4: palleteIndex = 3; break;
                    case KeyBind.UseItemPaletteSlot_5: palleteIndex = 4; break;
                }

				// When the keyboard shares the mouse's board and its cursor is idle, palette keys
				// arm the mouse cursor instead. Pressing the armed slot again unarms it, and an
				// empty slot leaves the index at -1.
				if ( BoardSecondaryKeyboard == BoardMouse && !SecondaryCursorIsActive ) {
					if ( UsableItemLoadedIntoPrimaryCursorPaletteIndex == palleteIndex ) {
						UsableItemLoadedIntoPrimaryCursorPaletteIndex = -1;
						UsableItemLoadedIntoPrimaryCursor = null;
					} else {
						UsableItemLoadedIntoPrimaryCursor = BoardSecondaryKeyboard.ItemsInPalette[palleteIndex];
						if ( UsableItemLoadedIntoPrimaryCursor == null )
							UsableItemLoadedIntoPrimaryCursorPaletteIndex = -1;
						else
							UsableItemLoadedIntoPrimaryCursorPaletteIndex = palleteIndex;
					}
				} else {
					if ( UsableItemLoadedIntoSecondaryCursorPaletteIndex == palleteIndex ) {
						UsableItemLoadedIntoSecondaryCursorPaletteIndex = -1;
						// Assigning through the property resets the item-use board when the cursor
						// goes to or from empty.
						UsableItemLoadedIntoSecondaryCursor = null;
					} else {
						UsableItemLoadedIntoSecondaryCursor = BoardSecondaryKeyboard.ItemsInPalette[palleteIndex];
						if ( UsableItemLoadedIntoSecondaryCursor == null )
							UsableItemLoadedIntoSecondaryCursorPaletteIndex = -1;
						else
							UsableItemLoadedIntoSecondaryCursorPaletteIndex = palleteIndex;
					}
					RecordSecondaryCursorActivity( Bind, true, true );
				}
				break;
            case KeyBind.SwitchSecondaryCursorBoard:
                // Only meaningful with an item loaded: it flips the item target between the
                // keyboard's board and the mouse's board.
                if ( UsableItemLoadedIntoSecondaryCursor != null ) {
                    if ( BoardSecondaryKeyboard == null || BoardSecondaryKeyboard.IsGameOver )
                        return;

                    if ( BoardSecondaryKeyboard_ForItemUse == BoardSecondaryKeyboard )
                        BoardSecondaryKeyboard_ForItemUse = BoardMouse;
                    else
                        BoardSecondaryKeyboard_ForItemUse = BoardSecondaryKeyboard;
                }
                break;
            case KeyBind.SecondaryCursorMoveUp:
                // First presses move the cursor immediately, and they also start the KeyboardSpeed
                // delay that LogKeyDown's repeats respect.
                if ( RecordSecondaryCursorActivity( Bind, true, true ) )
                    MoveSecondaryCursor( KeyboardCursorDirection.UP );
                break;
            case KeyBind.SecondaryCursorMoveDown:
                if ( RecordSecondaryCursorActivity( Bind, true, true ) )
                    MoveSecondaryCursor( KeyboardCursorDirection.DOWN );
                break;
            case KeyBind.SecondaryCursorMoveLeft:
                if ( RecordSecondaryCursorActivity( Bind, true, true ) )
                    MoveSecondaryCursor( KeyboardCursorDirection.LEFT );
                break;
            case KeyBind.SecondaryCursorMoveRight:
                if ( RecordSecondaryCursorActivity( Bind, true, true ) )
                    MoveSecondaryCursor( KeyboardCursorDirection.RIGHT );
                break;
            case KeyBind.ReviveBoard:
                // Revival only applies with exactly two boards. The keyboard board is revived,
                // with a fresh random seed, when it has lost (over and not a victory) while the
                // overall game continues.
                if ( Game.Instance.GameBoards.Count == 1 ) {
                    return;
                } else if ( Game.Instance.GameBoards.Count == 2 ) {
                    if ( !Game.Instance.GetIsOverallGameOver( false ) ) {
                        if ( BoardSecondaryKeyboard.IsGameOver && !BoardSecondaryKeyboard.IsVictory ) {
                            Game.Instance.ReviveBoard( BoardSecondaryKeyboard, Configuration.PermanentRandom.Next(), true );
                        }
                    }
                }
                break;
            case KeyBind.MouseManuallyMarkBlock_4:
                // The mouse-only mark uses slot 3 at the last cell recorded by MouseMove.
                if ( BoardMouse == null || BoardMouse.IsGameOver )
                    return;
                MarkBlock( BoardMouse, this.LastMouseMove_NonSim_BoardRowIndex, this.LastMouseMove_NonSim_BoardColumnIndex, 3);
                break;
            case KeyBind.SecondaryManuallyMarkBlock:
            case KeyBind.SecondaryManuallyMarkBlock_2:
            case KeyBind.SecondaryManuallyMarkBlock_3:
                if ( BoardSecondaryKeyboard == null || BoardSecondaryKeyboard.IsGameOver )
                    return;
                // Mark binds map to slots 0 to 2. An idle keyboard cursor on the mouse's board
                // marks the cell under the mouse, and otherwise the keyboard cell is marked.
                int markSlot = 0;
                switch ( Bind ) {
                    case KeyBind.SecondaryManuallyMarkBlock: markSlot = 0; break;
                    case KeyBind.SecondaryManuallyMarkBlock_2: markSlot = 1; break;
                    case KeyBind.SecondaryManuallyMarkBlock_3: markSlot = 2; break;
                }
                if ( BoardSecondaryKeyboard == BoardMouse && !SecondaryCursorIsActive ) {
                    MarkBlock( BoardSecondaryKeyboard, this.LastMouseMove_NonSim_BoardRowIndex, this.LastMouseMove_NonSim_BoardColumnIndex, markSlot );
                } else {
                    MarkBlock( BoardSecondaryKeyboard, SecondaryCursorRow, SecondaryCursorColumn, markSlot );
                }
                break;
            case KeyBind.SecondaryGoBackToLastMark_1:
            case KeyBind.SecondaryGoBackToLastMark_2:
            case KeyBind.SecondaryGoBackToLastMark_3:
            case KeyBind.SecondaryGoBackToLastMark_4:
                if ( BoardSecondaryKeyboard == null || BoardSecondaryKeyboard.IsGameOver )
                    return;
                // Go-back binds map to slots 0 to 3. Jumping to a mark moves only the keyboard
                // cursor, so nothing happens when the mouse is the active pointer on this board.
                int markSlot2 = 0;
                switch ( Bind ) {
                    case KeyBind.SecondaryGoBackToLastMark_1: markSlot2 = 0; break;
                    case KeyBind.SecondaryGoBackToLastMark_2: markSlot2 = 1; break;
                    case KeyBind.SecondaryGoBackToLastMark_3: markSlot2 = 2; break;
                    case KeyBind.SecondaryGoBackToLastMark_4: markSlot2 = 3; break;
                }
                if ( BoardSecondaryKeyboard == BoardMouse && !SecondaryCursorIsActive ) {
                    //can't do these with the mouse, and not really worth it to set that up
                } else {
                    MoveSecondaryCursorToLastMark( markSlot2, BoardSecondaryKeyboard );
                }
                break;
            case KeyBind.SecondaryClearMarks:
                if ( BoardSecondaryKeyboard == null || BoardSecondaryKeyboard.IsGameOver )
                    return;
                // A mark number of -1 clears the mark from every block on the board.
                MarkAllBlocks( BoardSecondaryKeyboard, -1 );
                break;
            case KeyBind.TertiaryBlockEmit:
                // Mirrors the secondary emit path with the tertiary cursor and its own item and
                // palette fields.
                if ( UsableItemLoadedIntoTertiaryCursor != null )
                {
                    if ( TryUseItem( BoardTertiaryKeyboard_ForItemUse, BoardTertiaryKeyboard, TertiaryCursorColumn, TertiaryCursorRow, ref usableItemLoadedIntoTertiaryCursor, ref UsableItemLoadedIntoTertiaryCursorPaletteIndex, true ) )
                        return;
                }

				TryEmit( BoardTertiaryKeyboard, TertiaryCursorRow, TertiaryCursorColumn, true );

                RecordTertiaryCursorActivity( Bind, true, true );
                break;
            case KeyBind.TertiaryUseItemPaletteSlot_1:
            case KeyBind.TertiaryUseItemPaletteSlot_2:
            case KeyBind.TertiaryUseItemPaletteSlot_3:
            case KeyBind.TertiaryUseItemPaletteSlot_4:
            case KeyBind.TertiaryUseItemPaletteSlot_5:
                // Same slot mapping and arming rules as the secondary palette keys, but checked
                // against the tertiary cursor's idle state.
                if ( BoardTertiaryKeyboard == null || BoardTertiaryKeyboard.IsGameOver )
                    return;
                int palleteIndex2 = 0;
                switch ( Bind )
                {
                    case KeyBind.TertiaryUseItemPaletteSlot_1: palleteIndex2 = 0; break;
                    case KeyBind.TertiaryUseItemPaletteSlot_2: palleteIndex2 = 1; break;
                    case KeyBind.TertiaryUseItemPaletteSlot_3: palleteIndex2 = 2; break;
                    case KeyBind.TertiaryUseItemPaletteSlot_4: palleteIndex2 = 3; break;
                    case KeyBind.TertiaryUseItemPaletteSlot_5: palleteIndex2 = 4; break;
                }

				if (BoardTertiaryKeyboard == BoardMouse && !TertiaryCursorIsActive) {
					if (UsableItemLoadedIntoPrimaryCursorPaletteIndex == palleteIndex2) {
						UsableItemLoadedIntoPrimaryCursorPaletteIndex = -1;
						UsableItemLoadedIntoPrimaryCursor = null;
					} else {
						UsableItemLoadedIntoPrimaryCursor = BoardTertiaryKeyboard.ItemsInPalette[palleteIndex2];
						if (UsableItemLoadedIntoPrimaryCursor == null)
							UsableItemLoadedIntoPrimaryCursorPaletteIndex = -1;
						else
							UsableItemLoadedIntoPrimaryCursorPaletteIndex = palleteIndex2;
					}
				}
				else
				{
					if (UsableItemLoadedIntoTertiaryCursorPaletteIndex == palleteIndex2) {
						UsableItemLoadedIntoTertiaryCursorPaletteIndex = -1;
						UsableItemLoadedIntoTertiaryCursor = null;
					} else {
						UsableItemLoadedIntoTertiaryCursor = BoardTertiaryKeyboard.ItemsInPalette[palleteIndex2];
						if (UsableItemLoadedIntoTertiaryCursor == null)
							UsableItemLoadedIntoTertiaryCursorPaletteIndex = -1;
						else
							UsableItemLoadedIntoTertiaryCursorPaletteIndex = palleteIndex2;
					}
					RecordTertiaryCursorActivity(Bind, true, true);
				}
                break;
            case KeyBind.SwitchTertiaryCursorBoard:
                if ( UsableItemLoadedIntoTertiaryCursor != null )
                {
                    if ( BoardTertiaryKeyboard == null || BoardTertiaryKeyboard.IsGameOver )
                        return;

                    // The tertiary item target alternates between the tertiary board and
                    // BoardSecondaryKeyboard.
                    if ( BoardTertiaryKeyboard_ForItemUse == BoardTertiaryKeyboard )
                        BoardTertiaryKeyboard_ForItemUse = BoardSecondaryKeyboard;
                    else
                        BoardTertiaryKeyboard_ForItemUse = BoardTertiaryKeyboard;
                }
                break;
            case KeyBind.TertiaryCursorMoveUp:
                if ( RecordTertiaryCursorActivity( Bind, true, true ) )
                    MoveTertiaryCursor( KeyboardCursorDirection.UP );
                break;
            case KeyBind.TertiaryCursorMoveDown:
                if ( RecordTertiaryCursorActivity( Bind, true, true ) )
                    MoveTertiaryCursor( KeyboardCursorDirection.DOWN );
                break;
            case KeyBind.TertiaryCursorMoveLeft:
                if ( RecordTertiaryCursorActivity( Bind, true, true ) )
                    MoveTertiaryCursor( KeyboardCursorDirection.LEFT );
                break;
            case KeyBind.TertiaryCursorMoveRight:
                if ( RecordTertiaryCursorActivity( Bind, true, true ) )
                    MoveTertiaryCursor( KeyboardCursorDirection.RIGHT );
                break;
            // The same two-board revival rule as ReviveBoard, applied to the tertiary board.
            case KeyBind.TertiaryReviveBoard:
                if ( Game.Instance.GameBoards.Count == 1 )
                {
                    return;
                }
                else if ( Game.Instance.GameBoards.Count == 2 )
                {
                    if ( !Game.Instance.GetIsOverallGameOver( false ) )
                    {
                        if ( BoardTertiaryKeyboard.IsGameOver && !BoardTertiaryKeyboard.IsVictory )
                        {
                            Game.Instance.ReviveBoard( BoardTertiaryKeyboard, Configuration.PermanentRandom.Next(), true );
                        }
                    }
                }
                break;
            // The same slot and cell choice as the secondary mark keys, using the tertiary cursor.
            case KeyBind.TertiaryManuallyMarkBlock:
            case KeyBind.TertiaryManuallyMarkBlock_2:
            case KeyBind.TertiaryManuallyMarkBlock_3:
                if ( BoardTertiaryKeyboard == null || BoardTertiaryKeyboard.IsGameOver )
                    return;
                int markSlot3 = 0;
                switch ( Bind )
                {
                    case KeyBind.TertiaryManuallyMarkBlock: markSlot3 = 0; break;
                    case KeyBind.TertiaryManuallyMarkBlock_2: markSlot3 = 1; break;
                    case KeyBind.TertiaryManuallyMarkBlock_3: markSlot3 = 2; break;
                }
                if ( BoardTertiaryKeyboard == BoardMouse && !TertiaryCursorIsActive )
                {
                    MarkBlock( BoardTertiaryKeyboard, this.LastMouseMove_NonSim_BoardRowIndex, this.LastMouseMove_NonSim_BoardColumnIndex, markSlot3 );
                }
                else
                {
                    MarkBlock( BoardTertiaryKeyboard, TertiaryCursorRow, TertiaryCursorColumn, markSlot3 );
                }
                break;
            // Go-back slots 0 to 3 for the tertiary cursor.
            case KeyBind.TertiaryGoBackToLastMark_1:
            case KeyBind.TertiaryGoBackToLastMark_2:
            case KeyBind.TertiaryGoBackToLastMark_3:
            case KeyBind.TertiaryGoBackToLastMark_4:
                if ( BoardTertiaryKeyboard == null || BoardTertiaryKeyboard.IsGameOver )
                    return;
                int markSlot4 = 0;
                switch ( Bind )
                {
                    case KeyBind.TertiaryGoBackToLastMark_1: markSlot4 = 0; break;
                    case KeyBind.TertiaryGoBackToLastMark_2: markSlot4 = 1; break;
                    case KeyBind.TertiaryGoBackToLastMark_3: markSlot4 = 2; break;
                    case KeyBind.TertiaryGoBackToLastMark_4: markSlot4 = 3; break;
                }
                if ( BoardTertiaryKeyboard == BoardMouse && !TertiaryCursorIsActive )
                {
                    //can't do these with the mouse, and not really worth it to set that up
                }
                else
                {
                    MoveTertiaryCursorToLastMark( markSlot4, BoardTertiaryKeyboard );
                }
                break;
            // Clears the marks on every block of the tertiary board.
            case KeyBind.TertiaryClearMarks:
                if ( BoardTertiaryKeyboard == null || BoardTertiaryKeyboard.IsGameOver )
                    return;
                MarkAllBlocks( BoardTertiaryKeyboard, -1 );
                break;
        }
    }
    #endregion

    #region Handle Mouse inputs
    private void MouseDown( ClickType ClickType, bool IsDoubleClick ) {
        // Presses over any shown GUI window never reach editors or boards.
        bool insideGUIWindow = ZenmevelGUIManager.Instance.GetIsZenmevelPointWithinAShownWindow( this.CursorZenmevelPointFullRaw );
        if ( insideGUIWindow )
            return;

        // A theme-editor left click searches the selected visible layer for sprites under the
        // cursor. Without Control, the first hit becomes the only selection and the search stops.
        // With Control, every sprite hit is added.
        if ( Game.Instance.GameMode == GameMode.ThemeEditor && ThemeEditorPalette.Instance.IsVisible && !ThemeEditorPalette.Instance.IsTestingTheme ) {
            if ( ClickType == ClickType.Left ) {
                bool anySpriteSelected = false;
                if ( ThemeEditorPalette.Instance.SelectedLayer != null
                    && ThemeEditorPalette.Instance.SelectedLayer.IsVisible ) {
                    foreach ( GameThemeSprite sprite in ThemeEditorPalette.Instance.SelectedLayer.Sprites ) {
                        if ( IsZenmevelPointWithinZenmevelRectangle( CursorZenmevelPointOffsetRaw, sprite.Bounds ) ) {
                            // Control is read from ActiveKeyBinds, which LogKeyDown keeps set even
                            // while menus show.
                            if ( !this.ActiveKeyBinds[(int)KeyBind.Control] ) {
                                if ( !anySpriteSelected ) {
                                    ThemeEditorPalette.Instance.SelectedSprite = sprite;
                                    anySpriteSelected = true;
                                }
                                this.SelectedSprites.Clear();
                                this.SelectedSprites.Add( sprite );
                                break; //if they aren't holding control, then we don't allow multi select, so just stop checking here
                            } else { //control is being held!
                                if ( !this.SelectedSprites.Contains( sprite ) )
                                    this.SelectedSprites.Add( sprite );
                                anySpriteSelected = true;
                            }
                        }
                    }
                }
                // A drag begins only when something was hit, anchored at the press point.
                if ( anySpriteSelected ) {
                    this.DragBeginZenmevelPoint = CursorZenmevelPointOffsetRaw;
                    this.DraggingItems = true;
                }
            }
        }

        // In the level editor, a left click on a palette slot removes that item when Control is
        // held and adds the stock item otherwise. PlaceBlock then runs for the tile under the
        // mouse whether or not a palette slot was hit.
        if ( Game.Instance.GameMode == GameMode.LevelEditor && ClickType == ClickType.Left ) {
            for ( int index = 0; index < Game.Instance.CurrentGameBoard.UseableItemsInVisiblePalleteZenmevelRectangles.Count; index++ ) {
                if ( Game.Instance.CurrentGameBoard.UseableItemsInVisiblePalleteZenmevelRectangles[index].ContainsPoint( CursorZenmevelPointOffsetRaw ) ) {
                    if ( Instance.ActiveKeyBinds[(int)KeyBind.Control] ) {
                        //remove item from stock
                        int index2 = index;
                        // Removal shifts later items down one slot and nulls the last. For
                        // example, [A, B, C, D] with index 1 clicked becomes [A, C, D, null].
                        for ( ; index2 < Game.Instance.CurrentGameBoard.ItemsInPalette.Length-1; index2++ ) {
                            Game.Instance.CurrentGameBoard.ItemsInPalette[index2] = Game.Instance.CurrentGameBoard.ItemsInPalette[index2 + 1];
                        }
                        Game.Instance.CurrentGameBoard.ItemsInPalette[index2] = null;
                    } else {
                        LevelEditorPalette.Instance.PlaceItemInStock( Game.Instance.CurrentGameBoard );
                    }
                    break;
                }
            }

            LevelEditorPalette.Instance.PlaceBlock( Game.Instance.CurrentGameBoard, Game.Instance.GetTileAtZenmevelPointSim( Game.Instance.CurrentGameBoard, Game.Instance.CurrentGameBoard.MouseCursorZenmevelPointSim ) );
        } else {
            // Level-editor left clicks were handled above. Here only level-editor right clicks get
            // through while the game is not running; every other click needs RunStatus.Running.
            if ( Game.Instance.RunStatus != RunStatus.Running && ( ClickType != ClickType.Right || Game.Instance.GameMode != GameMode.LevelEditor ) )
                return; //no input unless we're actually running right now, unless we're just doing the level editor stuff on the usual below

            if ( ( Game.Instance.GameMode == GameMode.Adventure
                    || Game.Instance.GameMode == GameMode.AdventureEditor )
                && Game.Instance.CurrentAdventure != null
                && Game.Instance.RunStatus == RunStatus.Running
                && !Game.Instance.IsMenuShowing ) {
                if ( Game.Instance.GameMode == GameMode.Adventure ) {
                    //NOTE: for this whole if block, we hae to not do it if the scene is rendering this frame.
                    //otherwise we get a clickable button superimposed over the scene.  An example of this is the map node
                    //labels, which overlap with the narration bits
                    if ( !Scene.RenderedAnySceneLastFrame ) {
                        // A left click on the collectible display opens the game-over popup with
                        // no board. A click on the plushy display starts the default plushy scene
                        // and makes it ignore the next segment trigger, so the same press does not
                        // advance it.
                        if ( Game.Instance.CurrentAdventure.GetZenmevelRectangleForCollectibleDisplay().ContainsPoint( CursorZenmevelPointOffsetRaw )
                            && !ZenmevelGUIManager.Instance.GetIsPopupBlockingOtherInput() ) {
                            if ( ClickType == ClickType.Left ) {
                                GameOverPopup.Instance.Show( null, false );
                            }
                        }

                        if ( Game.Instance.CurrentAdventure.GetZenmevelRectangleForPlushyDisplay().ContainsPoint( CursorZenmevelPointOffsetRaw )
                            && !ZenmevelGUIManager.Instance.GetIsPopupBlockingOtherInput() ) {
                            if ( ClickType == ClickType.Left ) {
                                //do a cutscene...
                                if ( Scene.DefaultPlushyPileScene != null ) {
                                    Scene.DefaultPlushyPileScene.Start( false );
                                    Scene.DefaultPlushyPileScene.IgnoreNextTriggerNextSegment = true;
                                }
                            }
                        }

                        // Each node is tested in turn, and every hit node under the cursor is
                        // processed; the loop does not stop at the first hit.
                        foreach ( AdventureMapNode node in Game.Instance.CurrentAdventure.MapNodes ) {
                            AdventureMapNode cachedNode = node;

                            if ( ClickType == ClickType.Left ) {
                                GameLevelSet set = Game.Instance.CurrentAdventure.LevelSet;
                                if ( set != null ) {
                                    if ( ZenmevelGUIManager.Instance.GetIsPopupBlockingOtherInput() )
                                        continue; //popup preventing other input.  Could be, e.g., the Sub Level Menu popup id, so don't try to do anything...
                                    string levelID = cachedNode.GetDefaultLevel();

                                    string levelPathToLoad = set.GetLevelFilePathRelativeToApplicationDataFolder( levelID );
                                    // levelID and levelPathToLoad are only checked for null here.
                                    // Nodes without a path are skipped.
                                    if ( levelID != null
                                        && levelPathToLoad != null                                            
                                        ) {
                                        if ( Game.Instance.CurrentAdventure.GetZenmevelRectangleForNode( cachedNode, GameDisplay.Instance.CurrentAdventureMapOffset ).ContainsPoint( CursorZenmevelPointOffsetRaw ) ) {
                                            bool isUnrevealedNode = cachedNode.CurrentState == AdventureMapNodeMarkerState.NOT_REVEALED;
                                            // An unrevealed node clicked before any node is
                                            // completed or skipped does nothing at all.
                                            if ( isUnrevealedNode && Game.Instance.CurrentAdventureState.CompletedNodeCount <= 0 && Game.Instance.CurrentAdventureState.SkippedNodeCount <= 0 ) {
                                                //clicked on the very first unmarked node, while we're still at the beginning
                                            } else {
                                                // HasBeenClicked is set before the state is read
                                                // again. The level loads only if the node's state is
                                                // no longer NOT_REVEALED by then, and the Secret
                                                // sound plays if the node had been unrevealed at the
                                                // start of this click.
                                                cachedNode.HasBeenClicked = true;
                                                if ( cachedNode.CurrentState == AdventureMapNodeMarkerState.NOT_REVEALED )
                                                    continue;
                                                if ( isUnrevealedNode )
                                                    Game.Instance.PlaySound( "Secret" );
                                                Game.Instance.LoadLevelForPlay( levelPathToLoad, true, GameMode.Normal, AdventureClear.DontClear );

                                                //display the scene unlocked with this node if it hasn't yet been viewed
                                                if ( cachedNode.NameOfSceneUnlockedWithThisNode != null
                                                    && Scene.Dictionary.ContainsKey( cachedNode.NameOfSceneUnlockedWithThisNode )
                                                    && !Game.Instance.CurrentAdventureState.GetHasViewedScene( Scene.Dictionary[cachedNode.NameOfSceneUnlockedWithThisNode] ) ) {
                                                    // The node's unlocked scene starts once, only if it
                                                    // exists and has not been viewed. The next segment
                                                    // trigger is ignored so the opening click does not
                                                    // skip it.
                                                    Scene.Dictionary[cachedNode.NameOfSceneUnlockedWithThisNode].Start( true );
                                                    Scene.Dictionary[cachedNode.NameOfSceneUnlockedWithThisNode].IgnoreNextTriggerNextSegment = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                } else if ( Game.Instance.GameMode == GameMode.AdventureEditor ) {
                    // Adventure-editor node selection follows the same Control rules as
                    // theme-editor sprites, and a selection starts a drag anchored at the cursor.
                    bool anyNodeSelected = false;
                    foreach ( AdventureMapNode node in Game.Instance.CurrentAdventure.MapNodes ) {
                        AdventureMapNode cachedNode = node;
                        if ( ClickType == ClickType.Left ) {
                            if ( Game.Instance.CurrentAdventure.GetZenmevelRectangleForNode( cachedNode, GameDisplay.Instance.CurrentAdventureMapOffset ).ContainsPoint( CursorZenmevelPointOffsetRaw ) ) {
                                if ( !this.ActiveKeyBinds[(int)KeyBind.Control] ) {
                                    if ( !anyNodeSelected ) {
                                        AdventureEditorPalette.Instance.SetSelectedNode( cachedNode );
                                        anyNodeSelected = true;
                                    }
                                    this.SelectedMapNodes.Clear();
                                    this.SelectedMapNodes.Add( cachedNode );
                                    break; //if they aren't holding control, then we don't allow multi select, so just stop checking here
                                } else { //control is being held!
                                    if ( !this.SelectedMapNodes.Contains( cachedNode ) )
                                        this.SelectedMapNodes.Add( cachedNode );
                                    anyNodeSelected = true;
                                }
                            }
                        }
                    }
                    if ( anyNodeSelected ) {
                        this.DragBeginZenmevelPoint = CursorZenmevelPointOffsetRaw;
                        this.DraggingItems = true;
                    }
                }
            }

            if ( BoardMouse == null )
                return;

            // Resetting the drag state at the start means each right press begins a new drag; the
            // check further down that seeds the smart-drag list always finds the flag false.
            BoardMouse.IsMouseDraggingBlocks = false;
            BoardMouse.LastMouseDragBlock = null;
            if ( !BoardMouse.IsGameOver && Game.Instance.RunStatus == RunStatus.Running ) {
                // Palette rectangles are tested against the offset cursor. The index is
                // bounds-checked against UsableItemsInVisiblePalette because the rectangle list
                // may be longer.
                for ( int index = 0; index < BoardMouse.UseableItemsInVisiblePalleteZenmevelRectangles.Count; index++ ) {
                    if ( BoardMouse.UseableItemsInVisiblePalleteZenmevelRectangles[index].ContainsPoint( CursorZenmevelPointOffsetRaw ) ) {
                        if ( index < 0 || index >= BoardMouse.UsableItemsInVisiblePalette.Count )
                            continue;
                        UsableItemDefinition paletteItem = BoardMouse.UsableItemsInVisiblePalette[index];
                        if ( paletteItem != null ) {
                            // Targeted items, and any item in multi-board games, are armed on the
                            // cursor, and clicking the armed item again disarms it. Untargeted
                            // items in a single-board game are used at once and removed when Use
                            // returns true.
                            if ( paletteItem.IsTargeted || Game.Instance.GameBoards.Count > 1 ) {
                                if ( UsableItemLoadedIntoPrimaryCursor == paletteItem ) {
                                    UsableItemLoadedIntoPrimaryCursor = null;
                                    UsableItemLoadedIntoPrimaryCursorPaletteIndex = -1;
                                } else {
                                    UsableItemLoadedIntoPrimaryCursor = paletteItem;
                                    UsableItemLoadedIntoPrimaryCursorPaletteIndex = index;
                                }
                            } else {
                                UsableItemLoadedIntoPrimaryCursor = null;
                                UsableItemLoadedIntoPrimaryCursorPaletteIndex = -1;

                                if ( paletteItem.Use( BoardMouse ) )
                                    BoardMouse.RemoveUsableItem( index );
                            }
                        }
                    }
                }
                // A left click with an armed item tries the mouse board first and then every other
                // board. The first board whose tile under its own sim cursor accepts the item ends
                // the click. A right click disarms the item.
                if ( UsableItemLoadedIntoPrimaryCursor != null ) {
                    if ( ClickType == ClickType.Left ) {
                        if ( TryUseItem( BoardMouse, BoardMouse, ref UsableItemLoadedIntoPrimaryCursor, ref UsableItemLoadedIntoPrimaryCursorPaletteIndex, true ) )
                            return;

                        //didn't activate on itself, must be a competitive mode...!  Let's check the opponents...
                        foreach ( GameBoard board in Game.Instance.GameBoards ) {
                            if ( board == BoardMouse ) continue;
                            if ( TryUseItem( board, BoardMouse, ref UsableItemLoadedIntoPrimaryCursor, ref UsableItemLoadedIntoPrimaryCursorPaletteIndex, true ) )
                                return;
                        }
                    } else if ( ClickType == ClickType.Right ) {
                        //turn off the targeted item
                        UsableItemLoadedIntoPrimaryCursor = null;
                        UsableItemLoadedIntoPrimaryCursorPaletteIndex = -1;
                    }
                }
            }

            // The block under the mouse's sim point decides the rest. With no block there, nothing
            // more happens.
            Block block = Game.Instance.GetBlockAtZenmevelPointSim( BoardMouse, BoardMouse.MouseCursorZenmevelPointSim );
            if ( block == null )
                return;

            if ( ClickType == ClickType.Right ) {
                // A right press on a special block ends any drag instead of starting one.
                if ( block.Special != SpecialBlockType.None ) {
                    BoardMouse.ClearAfterDrag();
                    return;
                }

                // The press point becomes the baseline that MouseMove measures movement from, and
                // the pressed block becomes the first drag block.
                BoardMouse.PriorDragMouseCursorZenmevelPointSim = BoardMouse.MouseCursorZenmevelPointSim;
                BoardMouse.LastMouseDragBlock = block;
                if ( !BoardMouse.IsMouseDraggingBlocks ) {
                    BoardMouse.IsMouseDraggingBlocks = true;

                    // Seeding the smart-drag list with the pressed block guarantees MouseMove's
                    // most-recent lookup has an element.
                    CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections.Clear();
                    CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections.Add( block );
                }
                // With cross-colour dragging allowed, no drag colour is set, so MouseMove changes
                // blocks of any colour. Otherwise the pressed block's colour becomes the drag
                // colour unless it matches everything.
                if ( Game.Instance.GameSettings.AllowDragAcrossAnyColors ) {
                    BoardMouse.MouseDraggingColor = null;
                    BoardMouse.LastSwitchedColorChangeBlock = null;
                } else {
                    BoardMouse.MouseDraggingColor = block.BlockColor;
                    if ( BoardMouse.MouseDraggingColor != null && BoardMouse.MouseDraggingColor.MatchesAll )
                        BoardMouse.MouseDraggingColor = null;
                    // A LastSwitchedColorChangeBlock no longer on the board is dropped. Pressing
                    // that same block again clears it. Otherwise it moves to this block when a
                    // drag colour is set and the previous one is missing or has another colour.
                    if ( BoardMouse.LastSwitchedColorChangeBlock != null && !BoardMouse.Blocks.Contains( BoardMouse.LastSwitchedColorChangeBlock ) )
                        BoardMouse.LastSwitchedColorChangeBlock = null;
                    if ( BoardMouse.LastSwitchedColorChangeBlock == block )
                        BoardMouse.LastSwitchedColorChangeBlock = null;
                    else if ( BoardMouse.MouseDraggingColor != null
                             && ( BoardMouse.LastSwitchedColorChangeBlock == null || BoardMouse.LastSwitchedColorChangeBlock.BlockColor != BoardMouse.MouseDraggingColor ) )
                        BoardMouse.LastSwitchedColorChangeBlock = block;
                }
                
				// The hint colour follows the pressed block, except for colours that match
				// everything, so CheckInput's keyboard clearing leaves it alone while
				// MouseDraggingColor is set.
				BoardMouse.HintColor = block.BlockColor;
				if ( BoardMouse.HintColor != null && BoardMouse.HintColor.MatchesAll )
					BoardMouse.HintColor = null; //don't bother for gray colors
			} else if ( ClickType == ClickType.Left ) {
                // A left click on a block tries to emit it.
                TryEmit( block, true );
            }

        }
    }

    /// <summary>
    /// This is used for using an item targeted at the mouse... and the local player is assumed to always be the sender
    /// </summary>
    /// <param name="ItemTargetBoard"></param>
    /// <param name="ItemHolder"></param>
    /// <returns></returns>
    private bool TryUseItem( GameBoard ItemTargetBoard, GameBoard ItemSourceBoard, ref UsableItemDefinition ItemHolder, ref int ItemPaletteIndexHolder, bool ShouldBeSyncedOverNetwork ) {
        // Aims at the tile under the target board's own sim cursor, so each board is tested where
        // the mouse lies over it.
        if ( ItemTargetBoard == null || ItemTargetBoard.IsGameOver )
            return false;

        GameBoardTile tile = Game.Instance.GetTileAtZenmevelPointSim( ItemTargetBoard, ItemTargetBoard.MouseCursorZenmevelPointSim );

        return TryUseItem( tile, ItemSourceBoard, ref ItemHolder, ref ItemPaletteIndexHolder, ShouldBeSyncedOverNetwork );
    }
    /// <summary>
    /// This is used for using an item targeted on the "cursor" which is secondary or teritiary depending on whether they have a controller or not, so the user is always local
    /// </summary>
    private bool TryUseItem( GameBoard ItemTargetBoard, GameBoard ItemSourceBoard, int Column, int Row, ref UsableItemDefinition ItemHolder, ref int ItemPaletteIndexHolder, bool ShouldBeSyncedOverNetwork ) {
        // Aims at the keyboard cursor's cell. Tiles is indexed by [Column, Row], the reverse of
        // the argument order in other calls in this class.
        if ( ItemTargetBoard == null || ItemTargetBoard.IsGameOver )
            return false;

        GameBoardTile tile = ItemTargetBoard.Tiles[Column, Row]; //this is safe because we actually check for being game over above

        return TryUseItem( tile, ItemSourceBoard, ref ItemHolder, ref ItemPaletteIndexHolder, ShouldBeSyncedOverNetwork );
    }
    private bool TryUseItem( GameBoardTile Tile, GameBoard ItemSourceBoard, ref UsableItemDefinition ItemHolder, ref int ItemPaletteIndexHolder, bool ShouldBeSyncedOverNetwork  ) {
        // The ref parameters let callers pass either a public field or a private backing field.
        // Passing the backing field bypasses the cursor property setter and its item-board reset.
        if ( Tile == null || Tile.Board == null || ItemHolder == null || ItemSourceBoard == null || ItemSourceBoard.IsGameOver)
            return false;

        // The ItemUse command carries, in order, the source board index, the palette slot, column
        // and row, plus the item serialized as a string, and is addressed to the target tile's
        // board and session.
        if (ItemSourceBoard.UsableItemIsAvailable(ItemHolder))
        {
            GameCommand com = GameCommand.Create(GameCommandType.ItemUse, -1, Tile.Board.BoardIndex, Tile.Board.GameSessionIndex);
            com.FillInt(new int[] { ItemSourceBoard.BoardIndex, ItemPaletteIndexHolder, Tile.Col, Tile.Row });
            com.FillString(new string[] { ItemHolder.SerializeToString() });
            NetworkHandling.Instance.SendGameCommandToBoardHost(com);
        }

        // The holder is cleared and true is returned even when the item was not available, so
        // callers treat the cursor as spent either way and stop looking for other targets.
        ItemHolder = null;
        ItemPaletteIndexHolder = -1;
        return true;
    }


    /// <summary>
    /// Editors never emit, and neither do detached or finished boards. Unsynced calls and cycle 0
    /// are rejected before any command is built.
    /// </summary>
    private void TryEmit( Block Block, bool ShouldBeSyncedOverNetwork ) {
        if ( Game.Instance.GameMode == GameMode.LevelEditor
            || Game.Instance.GameMode == GameMode.ThemeEditor )
            return;

        if ( Block.Board == null || Block.Board.IsGameOver )
            return;

        if ( !ShouldBeSyncedOverNetwork )
            return;

        if ( Block.Board.GameCycle <= 0 ) //can't emit during cycle 0... emitting deselects the block
            return;

        // Tracks whether a fresh press found nothing to do, so the block can shake as feedback.
        bool didFreshInputTryToEmitButFailed = false;

        if ( Block.CanTryEmit( true ) ) {
            if ( ShouldBeSyncedOverNetwork ) {
                GameCommand com = GameCommand.Create( GameCommandType.BlockEmission, -1, Block.Board.BoardIndex, Block.Board.GameSessionIndex );
                com.FillInt( new int[] { Block.GameBoardBlockID } );
                NetworkHandling.Instance.SendGameCommandToBoardHost( com );
            }
        } else
            didFreshInputTryToEmitButFailed = true;

        // In BlockSwap games a swap command is sent for every press that gets here, and the press
        // no longer counts as failed.
        if ( Block.Board.GameStyles.Contains( GameStyle.BlockSwap ) ) {
            GameCommand com = GameCommand.Create( GameCommandType.BlockSwap, -1, Block.Board.BoardIndex, Block.Board.GameSessionIndex );
            com.FillInt( new int[] { Block.GameBoardBlockID } );
            NetworkHandling.Instance.SendGameCommandToBoardHost( com );

            //ugly cheap lazy hack
            didFreshInputTryToEmitButFailed = false;
        }

        if ( Block.Board.GameStyles.Contains( GameStyle.JumpingBean ) ) {
            // A jump is sent only when the block's vertical sim position has not changed since the
            // last update, which the existing note reads as the block being on the ground.
            if ( Block.LastYSim == Block.YSim ) {
                GameCommand com = GameCommand.Create( GameCommandType.BlockJump, -1, Block.Board.BoardIndex, Block.Board.GameSessionIndex );
                com.FillInt( new int[] { Block.GameBoardBlockID } );
                NetworkHandling.Instance.SendGameCommandToBoardHost( com );

                //ugly cheap lazy hack
                didFreshInputTryToEmitButFailed = false;
            } //else not actually a jump since you didn't just land like a bounce, and the block is in the air
        }


        // The shake is started only when none is running, so repeated failed presses do not
        // restart it.
        if ( didFreshInputTryToEmitButFailed ) {
            if ( Block.WholeBlockShaker == null )
                Block.WholeBlockShaker = new Shaker( 29, 2 );
        }
    }

    /// <summary>
    /// Resolves a row and column on a board to a block and emits it, ignoring empty cells.
    /// </summary>
    private void TryEmit( GameBoard Board, int Row, int Column, bool ShouldBeSyncedOverNetwork ) {
        if ( Board == null )
            return;

        Block block = Game.Instance.GetBlockAtRowCol( Board, Row, Column );
        if ( block == null )
            return;

        TryEmit( block, ShouldBeSyncedOverNetwork );
    }

    /// <summary>
    /// Resolves a cell and marks its block. A missing board or block is ignored.
    /// </summary>
    private void MarkBlock( GameBoard Board, int Row, int Column, int MarkNumber ) {
        if ( Board == null )
            return;

        Block block = Game.Instance.GetBlockAtRowCol( Board, Row, Column );
        if ( block == null )
            return;

        MarkBlock( block, MarkNumber );
    }

    /// <summary>
    /// Applies one mark number to every block on the board. -1 clears them all.
    /// </summary>
    private void MarkAllBlocks( GameBoard Board, int MarkNumber ) {
        if ( Board == null )
            return;

        foreach ( Block block in Board.Blocks )
            MarkBlock( block, MarkNumber );
    }
    

    /// <summary>
    /// lastBlocksMarked holds the last block per slot 0 to 3. A negative number removes the block
    /// from every slot and unmarks it.
    /// </summary>
    private void MarkBlock( Block Block, int MarkNumber ) {
        if ( MarkNumber < 0 ) {
            for ( int i = 0; i < 4; i++ )
                if ( lastBlocksMarked[i] == Block )
                    lastBlocksMarked[i] = null;
        }
        // Marking a block again with its current slot toggles it off.
        if ( MarkNumber >= 0
            && Block.Mark >= 0
            && Block.Mark == MarkNumber ) {
            Block.Mark = -1;
            lastBlocksMarked[MarkNumber] = null;
        } else {
            // Otherwise the previous holder of that slot is unmarked first, so each slot marks at
            // most one block. For example, marking A with 1 and then B with 1 leaves only B
            // marked.
            if ( MarkNumber >= 0 && MarkNumber < 4 && lastBlocksMarked[MarkNumber] != null ) {
                lastBlocksMarked[MarkNumber].Mark = -1;
                lastBlocksMarked[MarkNumber] = null;
            }
            Block.Mark = MarkNumber;
            if ( MarkNumber >= 0 && MarkNumber < 4 )
                lastBlocksMarked[MarkNumber] = Block;
        }
    }

    /// <summary>
    /// The jump happens only when the marked block still exists and belongs to the given board. The
    /// cursor takes the block's row and column.
    /// </summary>
    private void MoveSecondaryCursorToLastMark( int MarkNumber, GameBoard Board ) {
        if ( MarkNumber < 0 || MarkNumber >= 4 )
            return;
        Block block = lastBlocksMarked[MarkNumber];
        if ( block == null )
            return;
        if ( block.Board != Board )
            return;
        SecondaryCursorRow = block.Row;
        SecondaryCursorColumn = block.Column;
    }

    private void MoveTertiaryCursorToLastMark( int MarkNumber, GameBoard Board ) {
        if ( MarkNumber < 0 || MarkNumber >= 4 )
            return;
        Block block = lastBlocksMarked[MarkNumber];
        if ( block == null )
            return;
        if ( block.Board != Board )
            return;
        TertiaryCursorRow = block.Row;
        TertiaryCursorColumn = block.Column;
    }
    
    /// <summary>
    /// Left release ends editor drags and resets their anchor. Any release then calls
    /// ClearAfterDrag on the mouse board.
    /// </summary>
    private void MouseUp( ClickType ClickType, bool IsDoubleClick ) {

        if ( Game.Instance.GameMode == GameMode.ThemeEditor ) {
            if ( ClickType == ClickType.Left ) {
                this.DraggingItems = false;
                this.DragBeginZenmevelPoint = ZenmevelPoint.Create( 0, 0 );
            }
        }
        if ( Game.Instance.GameMode == GameMode.AdventureEditor ) {
            if ( ClickType == ClickType.Left ) {
                this.DraggingItems = false;
                this.DragBeginZenmevelPoint = ZenmevelPoint.Create( 0, 0 );
            }
        }


        if ( BoardMouse == null )
            return;

        BoardMouse.ClearAfterDrag();
    }

    /// <summary>
    /// Blocks whose direction this drag has changed, in order. The last entry is the most recent
    /// one, which smart drag may change again.
    /// </summary>
    private readonly List<Block> CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections = new List<Block>();

    // Used for smoothing and better detection of input intent
    private int CheckMouseMove_LastCyclesToRetainHistoricalVectorMagnitudes = -1;
    /// <summary>
    /// Per-direction movement sums, one slot per game cycle with index 0 the newest. They are
    /// reallocated whenever the retention setting changes.
    /// </summary>
    private int[] CheckMouseMove_HistoricalVectorMagnitudes_Left = null;
    private int[] CheckMouseMove_HistoricalVectorMagnitudes_Right = null;
    private int[] CheckMouseMove_HistoricalVectorMagnitudes_Up = null;
    private int[] CheckMouseMove_HistoricalVectorMagnitudes_Down = null;
    /// <summary>
    /// Board cycle at the previous MouseMove, used to shift the history.
    /// </summary>
    private int CheckMouseMove_LastBoardMouseCycle = -1;

    /// <summary>
    /// Turns right-button drag movement into direction changes. It first tries an angle-based guess
    /// for the block that was left, then filters movement through sensitivity, and finally walks
    /// every block between the prior and current points, pointing each one the dominant way.
    /// </summary>
    private void MouseMove() {
        if ( BoardMouse == null )
            return;

        // Once a drag ends, the smart-drag quasi-locks are released once, and the list is emptied
        // so later moves skip this loop.
        if ( !BoardMouse.IsMouseDraggingBlocks ) {
            if ( CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections.Count > 0 ) {
                foreach ( Block block2 in BoardMouse.Blocks ) {
                    block2.IsSmartDragQuasiLocked = false;
                }
                CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections.Clear();
            }
        }
        
        // Nothing has moved since the last accepted drag step, so neither the position record nor
        // the drag changes.
        if ( BoardMouse.MouseCursorZenmevelPointSim == BoardMouse.PriorDragMouseCursorZenmevelPointSim )
            return;

        // The recorded cell is unconstrained, so it may lie off the board. Mark and set-direction
        // keys read it as is.
        ZenmevelPoint mousePoint = Game.Instance.BoardZenmevelPointToRowColUnconstrainedSim( BoardMouse, BoardMouse.MouseCursorZenmevelPointSim );
        LastMouseMove_NonSim_BoardColumnIndex = mousePoint.X;
        LastMouseMove_NonSim_BoardRowIndex = mousePoint.Y;

        if ( !BoardMouse.IsMouseDraggingBlocks )
            return;

        // In smart drag, every block changed so far is quasi-locked. In any-colour or Bumpers
        // games, blocks off the hint colour are left unlocked.
        if ( Game.Instance.GameSettings.SmartDragMode ) {
            foreach ( Block block in CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections ) {
                if ( ( Game.Instance.GameSettings.AllowDragAcrossAnyColors || BoardMouse.GameStyles.Contains( GameStyle.Bumpers ) )
                 && BoardMouse.HintColor != null && BoardMouse.HintColor != block.BlockColor ) {
                    //lock these ones when you're not currently in the dragged hue set (for games that allow this anyway)
                    continue;
                }
                block.IsSmartDragQuasiLocked = true;
            }
        }

        // Differences are measured from the last accepted drag point, not the previous frame.
        // Small moves therefore accumulate until one passes the sensitivity check.
        int xDiff = BoardMouse.MouseCursorZenmevelPointSim.X - BoardMouse.PriorDragMouseCursorZenmevelPointSim.X;
        int yDiff = BoardMouse.MouseCursorZenmevelPointSim.Y - BoardMouse.PriorDragMouseCursorZenmevelPointSim.Y;
        int xDiffAbsolute = Math.Abs( xDiff );
        int yDiffAbsolute = Math.Abs( yDiff );

        // Blocks detached from a board count as no block. If the recorded drag block is gone, the
        // block now under the mouse stands in for it.
        Block blockAtMouseNow = Game.Instance.GetBlockAtZenmevelPointSim( BoardMouse, BoardMouse.MouseCursorZenmevelPointSim );
        if ( blockAtMouseNow != null && blockAtMouseNow.Board == null )
            blockAtMouseNow = null; //it might be in the void
        Block lastBlock = BoardMouse.LastMouseDragBlock;
        if ( lastBlock != null && lastBlock.Board == null ) lastBlock = null;
        if ( lastBlock == null )
            lastBlock = blockAtMouseNow;

        // BlockDirection.Length means that no direction has been chosen yet.
        BlockDirection direction = BlockDirection.Length;

        bool detailedCheckAlreadyAttempted = false;
        // When the cursor is no longer on lastBlock, the block being left is pointed toward the
        // cursor. This happens only if it is a normal block and its colour is allowed for this
        // drag.
        if ( lastBlock != null && blockAtMouseNow != lastBlock ) {
            //we're dragging onto a block that wasn't where we started, but we might be doing a big drag - we don't actually know, since so far
            //this is just a pixel or two away
            //
            //so, we want to do an angular check if that's possible

            if ( BoardMouse.MouseDraggingColor != null
                && !BoardMouse.GameStyles.Contains( GameStyle.Bumpers )
                && lastBlock.BlockColor != BoardMouse.MouseDraggingColor
                && lastBlock.BlockColor != null
                && !lastBlock.BlockColor.MatchesAll
                && BoardMouse.MouseDraggingColor.EmitsColorIndex != lastBlock.BlockColor.ColorIndex ) {
                //don't do that - don't let flipping emitting blocks - brown blocks are specifically excluded from this, because
                //coloring them matters.  Otherwise we just fail to recolor them
            } else if ( lastBlock.Special == SpecialBlockType.None ) {
                // The same offset of 23500 is added to both of the block's sim coordinates before
                // the cursor is compared with it.
                int lastXPointSim = lastBlock.XSim + 23500;
                int lastYPointSim = lastBlock.YSim + 23500;

                int xDiffSim = BoardMouse.MouseCursorZenmevelPointSim.X - lastXPointSim;
                int yDiffSim = BoardMouse.MouseCursorZenmevelPointSim.Y - lastYPointSim;

                int xDiffSimAbsolute = Math.Abs( xDiffSim );
                int yDiffSimAbsolute = Math.Abs( yDiffSim );

                // Ties go to the horizontal axis. For example, xDiffSim 30000 and yDiffSim -10000
                // give Right, and 20000 with 20000 also gives Right.
                if ( xDiffSim > 0 && xDiffSimAbsolute >= yDiffSimAbsolute )
                    direction = BlockDirection.Right;
                else if ( xDiffSim < 0 && xDiffSimAbsolute >= yDiffSimAbsolute )
                    direction = BlockDirection.Left;
                else if ( yDiffSim > 0 && xDiffSimAbsolute <= yDiffSimAbsolute )
                    direction = BlockDirection.Down;
                else if ( yDiffSim < 0 && xDiffSimAbsolute <= yDiffSimAbsolute )
                    direction = BlockDirection.Up;

                if ( direction != BlockDirection.Length ) {
                    // don't set the direction if this block should be ignored
                    var shouldSetNewDirectionOnBlock = true;

                    // In smart drag, a block changed earlier and no longer the most recent is kept
                    // as it is. In any-colour or Bumpers games, a block off the hint colour is
                    // instead moved to the end of the list and may be changed.
                    if ( Game.Instance.GameSettings.SmartDragMode ) {

                        var blockDirectionAlreadyChanged = CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections.Contains( lastBlock );
                        var isMostRecentBlock = CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections[CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections.Count - 1] == lastBlock;

                        if ( blockDirectionAlreadyChanged && !isMostRecentBlock ) {
                            if ( ( Game.Instance.GameSettings.AllowDragAcrossAnyColors || BoardMouse.GameStyles.Contains( GameStyle.Bumpers ) )
                             && BoardMouse.HintColor != null && BoardMouse.HintColor != lastBlock.BlockColor ) {
                                //clear out so the last changed block is the new one
                                CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections.Remove( lastBlock );
                                CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections.Add( lastBlock );
                            } else {
                                shouldSetNewDirectionOnBlock = false;
                            }
                        } else if ( !blockDirectionAlreadyChanged ) {
                            CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections.Add( lastBlock );
                        }
                    }

                    // Locked blocks only play the lock feedback outside the level editor.
                    // Single-direction blocks take the new direction, and two-way blocks take the
                    // matching axis.
                    if ( shouldSetNewDirectionOnBlock ) {
                        if ( lastBlock.IsDirectionLocked && Game.Instance.GameMode != GameMode.LevelEditor)
                            PlayBlockDirectionLockedSound( lastBlock );
                        else {
                            switch ( lastBlock.Direction ) {
                                case BlockDirection.Up:
                                case BlockDirection.Down:
                                case BlockDirection.Left:
                                case BlockDirection.Right:
                                    lastBlock.SetDirection( direction, Game.Instance.GameMode != GameMode.LevelEditor );
                                    break;
                                case BlockDirection.UpDown:
                                case BlockDirection.LeftRight:
                                    switch ( direction ) {
                                        case BlockDirection.Left:
                                        case BlockDirection.Right:
                                            lastBlock.SetDirection( BlockDirection.LeftRight, Game.Instance.GameMode != GameMode.LevelEditor );
                                            break;
                                        case BlockDirection.Up:
                                        case BlockDirection.Down:
                                            lastBlock.SetDirection( BlockDirection.UpDown, Game.Instance.GameMode != GameMode.LevelEditor );
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                    //it went well, so instead of doing it again, just for good measure let's not do it again, o boy what a dorky line of code!
                    detailedCheckAlreadyAttempted = true;
                }
            }
        }

        #region Smoothing and detection of intent
        

        // Every direction counts unless the history filter below rules it out.
        bool movedLeft = true;
        bool movedRight = true;
        bool movedUp = true;
        bool movedDown = true;
        int sensitivity;


        // With the history option on, a direction counts only if its share of the recent movement
        // reaches MinimumPercentOfMajorVectorForDragConsideration, and the threshold rises with
        // the total recent movement.
        if ( Game.Instance.GameSettings.UseSpaceTimeVortexMouseDragSensitivityCalculation ) {
            // don't use it if you have less than X% of the biggest axis
            if ( CheckMouseMove_LastCyclesToRetainHistoricalVectorMagnitudes != Game.Instance.GameSettings.CyclesToRetainHistoricalVectorMagnitudes ) {
                // Reallocating starts the history from zero whenever the retention length setting
                // changes.
                CheckMouseMove_HistoricalVectorMagnitudes_Left = new int[Game.Instance.GameSettings.CyclesToRetainHistoricalVectorMagnitudes];
                CheckMouseMove_HistoricalVectorMagnitudes_Right = new int[Game.Instance.GameSettings.CyclesToRetainHistoricalVectorMagnitudes];
                CheckMouseMove_HistoricalVectorMagnitudes_Up = new int[Game.Instance.GameSettings.CyclesToRetainHistoricalVectorMagnitudes];
                CheckMouseMove_HistoricalVectorMagnitudes_Down = new int[Game.Instance.GameSettings.CyclesToRetainHistoricalVectorMagnitudes];
                CheckMouseMove_LastCyclesToRetainHistoricalVectorMagnitudes = Game.Instance.GameSettings.CyclesToRetainHistoricalVectorMagnitudes;
            }

            // On the first call the stored cycle is -1, so cyclesPassed is GameCycle + 1. A zero
            // difference, within one cycle, skips the shift so movement keeps adding to slot 0. A
            // negative difference leaves the history unchanged.
            int cyclesPassed = BoardMouse.GameCycle - CheckMouseMove_LastBoardMouseCycle;
            CheckMouseMove_LastBoardMouseCycle = BoardMouse.GameCycle;
            int addedLeft = 0, addedRight = 0, addedUp = 0, addedDown = 0;

            // resolve historical data if we have it
            if ( cyclesPassed > 0 ) {
                // When as many cycles have passed as the history keeps, or more, all old data is
                // dropped.
                if ( cyclesPassed >= CheckMouseMove_LastCyclesToRetainHistoricalVectorMagnitudes ) {
                    // clearing out all historical data if too many cycles have passed since we last checked
                    for ( int cycle = 0; cycle < CheckMouseMove_LastCyclesToRetainHistoricalVectorMagnitudes; cycle++ ) {
                        CheckMouseMove_HistoricalVectorMagnitudes_Left[cycle] = 0;
                        CheckMouseMove_HistoricalVectorMagnitudes_Right[cycle] = 0;
                        CheckMouseMove_HistoricalVectorMagnitudes_Up[cycle] = 0;
                        CheckMouseMove_HistoricalVectorMagnitudes_Down[cycle] = 0;
                    }
                } else {
                    // move values back for all old data
                    for ( int cycle = CheckMouseMove_LastCyclesToRetainHistoricalVectorMagnitudes - 1; cycle >= cyclesPassed; cycle-- ) {
                        // Entries shift toward the end by cyclesPassed, and each moved entry is
                        // summed into added*. With 5 slots and 2 cycles passed, slots 4, 3 and 2
                        // take the old slots 2, 1 and 0.
                        CheckMouseMove_HistoricalVectorMagnitudes_Left[cycle] = CheckMouseMove_HistoricalVectorMagnitudes_Left[cycle - cyclesPassed];
                        addedLeft += CheckMouseMove_HistoricalVectorMagnitudes_Left[cycle];
                        CheckMouseMove_HistoricalVectorMagnitudes_Right[cycle] = CheckMouseMove_HistoricalVectorMagnitudes_Right[cycle - cyclesPassed];
                        addedRight += CheckMouseMove_HistoricalVectorMagnitudes_Right[cycle];
                        CheckMouseMove_HistoricalVectorMagnitudes_Up[cycle] = CheckMouseMove_HistoricalVectorMagnitudes_Up[cycle - cyclesPassed];
                        addedUp += CheckMouseMove_HistoricalVectorMagnitudes_Up[cycle];
                        CheckMouseMove_HistoricalVectorMagnitudes_Down[cycle] = CheckMouseMove_HistoricalVectorMagnitudes_Down[cycle - cyclesPassed];
                        addedDown += CheckMouseMove_HistoricalVectorMagnitudes_Down[cycle];
                    }

                    // clear out no-longer-valid data at the end for cycles where no movement registered
                    for ( int cycle = 0; cycle < cyclesPassed; cycle++ ) {
                        // The freed front slots are zeroed, so slot 0 starts empty for the current
                        // movement.
                        CheckMouseMove_HistoricalVectorMagnitudes_Left[cycle] = 0;
                        CheckMouseMove_HistoricalVectorMagnitudes_Right[cycle] = 0;
                        CheckMouseMove_HistoricalVectorMagnitudes_Up[cycle] = 0;
                        CheckMouseMove_HistoricalVectorMagnitudes_Down[cycle] = 0;
                    }
                }
            }

            // add most recent movement data
            int moveLeft = xDiff < 0 ? xDiffAbsolute : 0;
            int moveRight = xDiff > 0 ? xDiffAbsolute : 0;
            int moveUp = yDiff < 0 ? yDiffAbsolute : 0;
            int moveDown = yDiff > 0 ? yDiffAbsolute : 0;
            // adding to 0 index since we've shifted all old data back by 1
            CheckMouseMove_HistoricalVectorMagnitudes_Left[0] += moveLeft;
            CheckMouseMove_HistoricalVectorMagnitudes_Right[0] += moveRight;
            CheckMouseMove_HistoricalVectorMagnitudes_Up[0] += moveUp;
            CheckMouseMove_HistoricalVectorMagnitudes_Down[0] += moveDown;

            // The total includes this update's movement, but biggestAxis uses only the shifted
            // history. Within one cycle the history sums stay 0, so the percentage filter is
            // skipped.
            int addedTotal = addedLeft + moveLeft + addedRight + moveRight + addedUp + moveUp + addedDown + moveDown;
            int biggestAxis = addedLeft;
            if ( biggestAxis < addedRight )
                biggestAxis = addedRight;
            if ( biggestAxis < addedUp )
                biggestAxis = addedUp;
            if ( biggestAxis < addedDown )
                biggestAxis = addedDown;

            // Integer percentages against the largest direction. For example, left 300 against a
            // largest of 1000 gives 30, so with a minimum of 40 left movement is ignored.
            if ( biggestAxis > 0 ) {
                if ( ( addedLeft * 100 / biggestAxis ) < Game.Instance.GameSettings.MinimumPercentOfMajorVectorForDragConsideration )
                    movedLeft = false;
                if ( ( addedRight * 100 / biggestAxis ) < Game.Instance.GameSettings.MinimumPercentOfMajorVectorForDragConsideration )
                    movedRight = false;
                if ( ( addedUp * 100 / biggestAxis ) < Game.Instance.GameSettings.MinimumPercentOfMajorVectorForDragConsideration )
                    movedUp = false;
                if ( ( addedDown * 100 / biggestAxis ) < Game.Instance.GameSettings.MinimumPercentOfMajorVectorForDragConsideration )
                    movedDown = false;
            }

            sensitivity = Game.Instance.GameSettings.MaximumDragSensitivity;
            // Each full DragVectorMagnitudePerDesensitizationIncrement of total movement raises
            // the threshold by 1000, up to MaximumDragDesensitization. For example, a total of
            // 5500 with an increment of 1000 adds 5000 if that is below the cap.
            int desensitization = addedTotal / Game.Instance.GameSettings.DragVectorMagnitudePerDesensitizationIncrement;
            desensitization *= 1000;
            if ( desensitization > Game.Instance.GameSettings.MaximumDragDesensitization )
                desensitization = Game.Instance.GameSettings.MaximumDragDesensitization;
            sensitivity += desensitization;
        } else {
            // Without the history option, a fixed minimum drag distance is used.
            sensitivity = Game.Instance.GameSettings.MinMouseDragDistSim;
        }

        #endregion



        // Both axes must stay below the threshold for the move to be ignored. Because the prior
        // point is not updated here, three moves of 4000 against a threshold of 10000 pass on the
        // third, at 12000.
        if ( xDiffAbsolute < sensitivity && yDiffAbsolute < sensitivity )
            return; //didn't move far enough across


        // The prior point is captured before it is replaced, so the walk below starts where the
        // last accepted step ended.
        ZenmevelPoint lastPoint = BoardMouse.PriorDragMouseCursorZenmevelPointSim;
        //mouse movement can outpace redraws, and because the other methods we contain rely on this, we need to remember the real current block
        BoardMouse.LastMouseDragBlock = blockAtMouseNow;
        // The next accepted step will be measured from here.
        BoardMouse.PriorDragMouseCursorZenmevelPointSim = BoardMouse.MouseCursorZenmevelPointSim;

        // Going into or coming out of empty space ends the step once the baseline is updated.
        if ( blockAtMouseNow == null || lastBlock == null )
            return; //can't do anything if we're out of a block at this point anyway

        // If both row and column changed, the move was diagonal and no direction is applied.
        ZenmevelPoint lastBlockRowCol = Game.Instance.BoardZenmevelPointToRowColUnconstrainedSim( BoardMouse, lastPoint ); 
        if (lastBlockRowCol.X != mousePoint.X && lastBlockRowCol.Y != mousePoint.Y)
            return; // we are changing blocks diagonally, skip diagonal estimation, it's too difficult

        // The dominant axis picks the direction, and ties go horizontal. A direction ruled out by
        // the history filter leaves it at Length and ends the step.
        BlockDirection fallbackDirection = BlockDirection.Length;
        if ( xDiffAbsolute < yDiffAbsolute ) {
            //moved vertically
            if ( BoardMouse.MouseCursorZenmevelPointSim.Y < lastPoint.Y ) {
                if ( movedUp )
                    fallbackDirection = BlockDirection.Up;
            } else if ( BoardMouse.MouseCursorZenmevelPointSim.Y > lastPoint.Y ) {
                if ( movedDown )
                    fallbackDirection = BlockDirection.Down;
            }
        } else {
            //moved horizontally
            if ( BoardMouse.MouseCursorZenmevelPointSim.X < lastPoint.X ) {
                if ( movedLeft )
                    fallbackDirection = BlockDirection.Left;
            } else if ( BoardMouse.MouseCursorZenmevelPointSim.X > lastPoint.X ) {
                if ( movedRight )
                    fallbackDirection = BlockDirection.Right;
            }
        }
        if ( fallbackDirection == BlockDirection.Length )
            return; //?!

        // Collects every block crossed, starting with the block the step began on.
        BoardMouse.WorkingDragBlocks.Clear();
        BoardMouse.WorkingDragBlocks.Add( lastBlock ); //the block we started the drag on
        if ( lastBlock != blockAtMouseNow ) {
            // The walk steps 47000 sim units at a time along the dominant axis only, starting from
            // the prior point. It compares only that axis against the current point.
            ZenmevelPoint tickingPoint = lastPoint;
            ZenmevelPoint endingPoint = lastPoint;
            ZenmevelPoint incrementPoint = ZenmevelPoint.Create( 0, 0 );
            Block lastAddedBlock = lastBlock;
            Block workingAddedBlock = lastBlock;
            if ( xDiffAbsolute < yDiffAbsolute ) {
                //moved vertically
                if ( BoardMouse.MouseCursorZenmevelPointSim.Y < lastPoint.Y ) {
                    endingPoint.Y = BoardMouse.MouseCursorZenmevelPointSim.Y;
                    incrementPoint.Y = -47000;
                } else if ( BoardMouse.MouseCursorZenmevelPointSim.Y > lastPoint.Y ) {
                    endingPoint.Y = BoardMouse.MouseCursorZenmevelPointSim.Y;
                    incrementPoint.Y = 47000;
                }
            } else {
                //moved horizontally
                if ( BoardMouse.MouseCursorZenmevelPointSim.X < lastPoint.X ) {
                    endingPoint.X = BoardMouse.MouseCursorZenmevelPointSim.X;
                    incrementPoint.X = -47000;
                } else if ( BoardMouse.MouseCursorZenmevelPointSim.X > lastPoint.X ) {
                    endingPoint.X = BoardMouse.MouseCursorZenmevelPointSim.X;
                    incrementPoint.X = 47000;
                }
                }
            
            while (true) {
                tickingPoint.X += incrementPoint.X;
                tickingPoint.Y += incrementPoint.Y; //just move until we pass the end point, unless we're out of a block (we're in the void)
                // The walk stops as soon as the stepped coordinate passes the end point.
                if ( ( incrementPoint.X < 0 && tickingPoint.X < endingPoint.X ) //moving left
                      || ( incrementPoint.X > 0 && tickingPoint.X > endingPoint.X ) //moving right
                      || ( incrementPoint.Y < 0 && tickingPoint.Y < endingPoint.Y ) //moving up
                      || ( incrementPoint.Y > 0 && tickingPoint.Y > endingPoint.Y ) //moving down
                      ) {
                    break;
                }
                // Repeated hits on the same block are skipped. The first empty cell ends the walk,
                // so blocks beyond a gap are not added.
                workingAddedBlock = Game.Instance.GetBlockAtZenmevelPointSim( BoardMouse, tickingPoint );
                if ( workingAddedBlock == lastAddedBlock ) {
                    //already did this one, in the off case that these are both null
                    continue;
                }
                if ( workingAddedBlock == null ) {
                    //we're in the void, so we can't add useful blocks anymore
                    break;
                }
                BoardMouse.WorkingDragBlocks.Add( workingAddedBlock );
                lastAddedBlock = workingAddedBlock;
            }

            //finally add the block we're moving onto
            if ( lastAddedBlock != blockAtMouseNow )
                BoardMouse.WorkingDragBlocks.Add( blockAtMouseNow );
        }

        // The blocks collected above get the dominant direction, under the same colour,
        // special-block, smart-drag and lock rules as the angle-based step.
        foreach ( Block workingBlock in BoardMouse.WorkingDragBlocks ) {
            // lastBlock is skipped only when the angle-based step chose a direction for it, so it
            // is not changed twice in one move.
            if ( direction != BlockDirection.Length && detailedCheckAlreadyAttempted && workingBlock == lastBlock ) {
                continue; //skip the below logic-too-complex duplication if we already successfully did it above with lastBlock
            }

            // With a drag colour set, outside Bumpers games, a block is skipped when its colour
            // differs, is not null, does not match everything, and is not the colour the drag
            // colour emits.
            if ( BoardMouse.MouseDraggingColor != null 
                && !BoardMouse.GameStyles.Contains( GameStyle.Bumpers )
                && workingBlock.BlockColor != BoardMouse.MouseDraggingColor
                && workingBlock.BlockColor != null
                && !workingBlock.BlockColor.MatchesAll
                && BoardMouse.MouseDraggingColor.EmitsColorIndex != workingBlock.BlockColor.ColorIndex ) {
                continue; //don't do that - don't let flipping emitting blocks - brown blocks are specifically excluded from this, because
                //coloring them matters.  Otherwise we just fail to recolor them
            }

            if ( workingBlock.Special != SpecialBlockType.None )
                continue; //don't do anything to special blocks

            // Smart drag lets each block change once per drag, unless it is the most recent one.
            // In any-colour or Bumpers games, an off-hint block moves to the end of the list and
            // is changed again.
            if ( Game.Instance.GameSettings.SmartDragMode ) {
                var blockDirectionAlreadyChanged = CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections.Contains( workingBlock );
                var isMostRecentBlock = CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections[CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections.Count - 1] == workingBlock;

                if ( blockDirectionAlreadyChanged && !isMostRecentBlock ) {
                    if ( ( Game.Instance.GameSettings.AllowDragAcrossAnyColors || BoardMouse.GameStyles.Contains( GameStyle.Bumpers ) )
                        && BoardMouse.HintColor != null
                        && BoardMouse.HintColor != workingBlock.BlockColor ) {
                        //clear out so the last changed block is the new one
                        CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections.Remove( workingBlock );
                        CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections.Add( workingBlock );
                    } else {
                        continue;
                    }
                } else if(!blockDirectionAlreadyChanged) {
                    // first time seeing this block, so add it to the set
                    CheckMouseMove_BlocksDirectionChangedSinceStartedChangingDirections.Add( workingBlock );
                }
            }

            if ( workingBlock.IsDirectionLocked && Game.Instance.GameMode != GameMode.LevelEditor ) {
                PlayBlockDirectionLockedSound( workingBlock );
                continue;
            }
            // Two-way blocks only switch axis. For example, a LeftRight block dragged Up becomes
            // UpDown.
            switch ( workingBlock.Direction ) {
                case BlockDirection.Up:
                case BlockDirection.Down:
                case BlockDirection.Left:
                case BlockDirection.Right:
                    workingBlock.SetDirection( fallbackDirection, Game.Instance.GameMode != GameMode.LevelEditor );
                    break;
                case BlockDirection.UpDown:
                case BlockDirection.LeftRight:
                    switch ( fallbackDirection ) {
                        case BlockDirection.Left:
                        case BlockDirection.Right:
                            workingBlock.SetDirection( BlockDirection.LeftRight, Game.Instance.GameMode != GameMode.LevelEditor );
                            break;
                        case BlockDirection.Up:
                        case BlockDirection.Down:
                            workingBlock.SetDirection( BlockDirection.UpDown, Game.Instance.GameMode != GameMode.LevelEditor );
                            break;
                    }
                    break;
            }

        }
    }

    /// <summary>
    /// Moves every selected sprite by the cursor's movement since the anchor, then moves the
    /// anchor. For example, an anchor at (100, 100) and a cursor at (104, 98) shift each sprite by
    /// (4, -2).
    /// </summary>
    private void CheckMouseMove_ThemeEditor() {
        if ( this.DraggingItems && this.SelectedSprites.Count > 0 ) { //don't move them if they're not actually selected...
            int xDiff = this.CursorZenmevelPointOffsetRaw.X - this.DragBeginZenmevelPoint.X;
            int yDiff = this.CursorZenmevelPointOffsetRaw.Y - this.DragBeginZenmevelPoint.Y;
            foreach ( GameThemeSprite sprite in this.SelectedSprites )
                sprite.SetLocationFromCursor( sprite.LocationX + xDiff, sprite.LocationY + yDiff );
            this.DragBeginZenmevelPoint = this.CursorZenmevelPointOffsetRaw;
        }
    }
    /// <summary>
    /// Moves the selected map nodes by the same incremental offset used for sprites.
    /// </summary>
    private void CheckMouseMove_AdventureEditor() {
        if ( this.DraggingItems && this.SelectedMapNodes.Count > 0 ) { //don't move them if they're not actually selected...
            int xDiff = CursorZenmevelPointOffsetRaw.X - DragBeginZenmevelPoint.X;
            int yDiff = CursorZenmevelPointOffsetRaw.Y - DragBeginZenmevelPoint.Y;
            foreach ( AdventureMapNode node in this.SelectedMapNodes ) {
                node.MapLocation = ZenmevelPoint.Create( node.MapLocation.X + xDiff, node.MapLocation.Y + yDiff );
            }
            this.DragBeginZenmevelPoint = this.CursorZenmevelPointOffsetRaw;
        }
    }

    /// <summary>
    /// Inclusive on all four edges: a point exactly on Right or Bottom counts as inside.
    /// </summary>
    public bool IsZenmevelPointWithinZenmevelRectangle( ZenmevelPoint ZenmevelPoint, ZenmevelRectangle ZenmevelRectangle ) {
        if ( ZenmevelPoint.X >= ZenmevelRectangle.X
            && ZenmevelPoint.X <= ZenmevelRectangle.Right
            && ZenmevelPoint.Y >= ZenmevelRectangle.Y
            && ZenmevelPoint.Y <= ZenmevelRectangle.Bottom )
            return true;
        else
            return false;
    }
    #endregion

    #region GUI Button presses
    /// <summary>
    /// The key path: popups can block it, and it may change the run status.
    /// </summary>
    public void btnMainMenu_MouseDown() {
        this.btnMainMenu_MouseDown( false, true );
    }
    /// <summary>
    /// Called directly by mouse clicks, so don't introduce key rebinds for this, use btnMainMenu_MouseDown() instead!
    /// </summary>
    /// <param name="ForceClick">Always do this, even if we don't currently allow mouse input, like during a Saving message</param>
    public void btnMainMenu_MouseDown( bool ForceClick, bool AllowSetRunStatus ) {
        // The game-over popup is hidden even when a blocking popup then stops the rest.
        if ( GameOverPopup.Instance.IsVisible )
            GameOverPopup.Instance.IsVisible = false;

        if ( !ForceClick ) {
            if ( ZenmevelGUIManager.Instance.GetIsPopupBlockingOtherInput() ) {
                return;
            }
        }

        // In editors and level test, Escape closes open windows or reopens the last one, or that
        // mode's menu, and toggles between Running and Paused.
        if ( Game.Instance.GameMode == GameMode.LevelEditor
            || Game.Instance.GameMode == GameMode.LevelEditorTest
            || Game.Instance.GameMode == GameMode.ThemeEditor 
            || Game.Instance.GameMode == GameMode.AdventureEditor ) {
            if ( ZenmevelGUIManager.Instance.GetHasOpenWindow( false, true, true ) ) {
                ZenmevelGUIManager.Instance.HideAllWindows();
            } else {
                if ( Game.Instance.GameMode == GameMode.ThemeEditor ) {
                    ZenmevelGUIManager.Instance.ShowLastShownWindowOrThis( ThemeEditorMenu.Instance );
                } else if ( Game.Instance.GameMode == GameMode.LevelEditor
                    || Game.Instance.GameMode == GameMode.LevelEditorTest ) {
                    if ( ZenmevelGUIManager.Instance.LastShownWindow != null ) {
                        ZenmevelGUIManager.Instance.LastShownWindow.IsVisible = true;
                    } else {
                        LevelEditorMenu.Instance.ShowUsingLevelSetLastUsedToActuallyOpenEditor();
                    }
                } else if ( Game.Instance.GameMode == GameMode.AdventureEditor ) {
                    ZenmevelGUIManager.Instance.ShowLastShownWindowOrThis( AdventureEditorMenu.Instance );
                }
            }
            if ( AllowSetRunStatus ) {
                if ( Game.Instance.RunStatus == RunStatus.Running )
                    Game.Instance.SetRunStatus( RunStatus.Paused, true, true );
                else if ( Game.Instance.RunStatus == RunStatus.Paused )
                    Game.Instance.SetRunStatus( RunStatus.Running, true, true );
            }
        } else { //game mode
            // In play, an open window means a pause is already in place, so the game resumes
            // unless it is at GameStart. Otherwise it pauses and opens the menu for the kind of
            // game being played.
            if ( ZenmevelGUIManager.Instance.GetHasOpenWindow( false, true, true ) ) {
                //already have a menu, and was probably thus the original pause, so just go back
                if ( AllowSetRunStatus ) {
                    if ( Game.Instance.RunStatus != RunStatus.GameStart )
                        Game.Instance.SetRunStatus( RunStatus.Running, true, true );
                }
            } else {
                if ( AllowSetRunStatus )
                    Game.Instance.SetRunStatus( RunStatus.Paused, true, true );
                // Quick and custom games get their own menus. A standalone board reopens the last
                // window or the puzzle menu. Anything else, including adventures, shows the main
                // menu.
                if ( Game.Instance.CurrentGameBoard != null && Game.Instance.CurrentGameBoard.IsQuickGame ) {
                    ZenmevelGUIManager.Instance.ShowLastShownWindowOrThis( QuickGameMenu.Instance );
                } else if ( Game.Instance.CurrentGameBoard != null && Game.Instance.CurrentGameBoard.IsCustomGame ) {
                    ZenmevelGUIManager.Instance.ShowLastShownWindowOrThis( CustomGameMenu.Instance );
                } else if ( Game.Instance.CurrentGameBoard != null && Game.Instance.CurrentAdventure == null ) {
                    if ( ZenmevelGUIManager.Instance.LastShownWindow != null ) {
                        ZenmevelGUIManager.Instance.LastShownWindow.IsVisible = true;
                    } else {
                        PuzzleMenu.Instance.ShowUsingLevelSetLastUsedToActuallyStartGame();
                    }
                } else {
                    ZenmevelGUIManager.Instance.ShowLastShownWindowOrThis( MainMenu.Instance );
                }
            }
        }
    }
    /// <summary>
    /// The cutscene index only opens on the adventure screen.
    /// </summary>
    public void btnCutsceneIndex_MouseDown() {
        if ( Game.Instance.GameMode == GameMode.Adventure ) {
            AdventureCutsceneIndexPopup.Instance.Show( Language.Current.GetValue( "CutsceneIndex" ), null );
        }
    }
    public void btnInGameHelp_MouseDown() {
        bool didPause = false;
        // A running game is paused and the popup is told that it paused it. Otherwise the visible
        // window set is pushed.
        if ( Game.Instance.RunStatus == RunStatus.Running ) {
            Game.Instance.SetRunStatus( RunStatus.Paused, false, true );
            didPause = true;
        } else {
            ZenmevelGUIManager.Instance.PushCurrentVisibleWindowSet();
        }
        InGameHelpPopup.Instance.Show( didPause, Game.Instance.GameBoards.Count > 0 );
    }
    public void btnFullScreen_MouseDown() {
        if ( Game.Instance.PlatformSupportsInGameResolutionChanges ) {
            // The setting is the inverse of Unity's current Screen.fullScreen. It is applied and
            // saved, and the settings menu is marked to rebuild on its next show.
            Game.Instance.GameSettings.IsFullscreen = !Screen.fullScreen;
            //note that the below doesn't totally work fsr - it causes it to switch resolutions, but it doesn't automatically
            //set fullscreen back to it...
            Startup.SetScreenResolution();
            Game.Instance.GameSettings.SaveToDisk();

            //Because switching full screen takes us to a different setting, make the settings menu (in case it's open) reinitialize itself
            SettingsMenu.Instance.DoNotReinitializeOnNextPreShow = false;
        } else {
            GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "PlatformDoesNotSupportInGameResolutionChanges_Header" ), Language.Current.GetValue( "PlatformDoesNotSupportInGameResolutionChanges" ) );
        }
    }
    /// <summary>
    /// Restarts in the current mode and resumes if the game was paused.
    /// </summary>
    public void btnRestart_MouseDown() {
        if ( GameOverPopup.Instance.IsVisible )
            GameOverPopup.Instance.IsVisible = false;
        Game.Instance.PlayAgain( Game.Instance.GameMode ); //restart the instance in the same mode
        if ( Game.Instance.RunStatus == RunStatus.Paused )
            Game.Instance.SetRunStatus( RunStatus.Running, false, true );
    }
    public void btnToggleTest_MouseDown() {
        if ( Game.Instance.CurrentGameBoard == null )
            return;

        // Leaving test reloads the board in editor mode and shows the palette. Entering test saves
        // first, then reloads as LevelEditorTest and hides all windows.
        if ( Game.Instance.GameMode == GameMode.LevelEditorTest ) {
            Game.Instance.PlayAgain( GameMode.LevelEditor );
            ZenmevelGUIManager.Instance.ShowWindow( LevelEditorPalette.Instance );
        } else {
            Game.Instance.CurrentGameBoard.Save( false );
            Game.Instance.PlayAgain( GameMode.LevelEditorTest );
            ZenmevelGUIManager.Instance.HideAllWindows();
            ZenmevelGUIManager.Instance.HideAllWindows();
        }
    }
    public void btnNextLevel_MouseDown() {
        if ( GameOverPopup.Instance.IsVisible )
            GameOverPopup.Instance.IsVisible = false;
        if ( Game.Instance.CurrentGameBoard == null )
            return;

        // In an adventure, the game returns to the map, drops the current board and plays any
        // scene waiting to be played.
        if ( Game.Instance.CurrentAdventure != null ) {
            //running an adventure - go back to the adventure screen
            Game.Instance.GameMode = GameMode.Adventure;
            Game.Instance.CurrentGameBoard = null;
            Scene.PlayNextSceneIfAnyToPlayImmediately();
        } else if ( Game.Instance.CurrentGameBoard.IsTutorialLevel
            && Game.Instance.GameSettings.GuidedTourStage == 1
            && Game.Instance.CurrentGameBoard.NextBoardPath == ""){
            // Finishing the last tutorial level at guided tour stage 1 clears the board data,
            // moves the tour to stage 2, saves the settings and shows the guided tour window.
            Game.Instance.ClearEntireGame( PlayerResetType.JustBoardData, true, AdventureClear.DontClear, GameMode.Normal, true );

            if ( Game.Instance.GameSettings.GuidedTourStage == 1 ) {
                Game.Instance.GameSettings.GuidedTourStage = 2;
                Game.Instance.GameSettings.SaveToDisk();

                ZenmevelGUIManager.Instance.HideAllWindows();
                ZenmevelGUIManager.Instance.ShowWindow( GuidedTourWindow.Instance );

            }
        } else {
            // In all other cases the next level is played.
            Game.Instance.PlayNext();
        }
    }
    /// <summary>
    /// Quitting needs confirmation. The delegate closes the game only when it is confirmed.
    /// </summary>
    public void btnQuit_MouseDown() {
        ConfirmPopup.Instance.Show( Language.Current.GetValue( "AreYouSureYouWantToQuit" ), ( delegate {
            Game.Instance.ForceClose();
        } ), null );
    }
    /// <summary>
    /// Opens settings only if they are not already showing, and returns to the current window
    /// afterwards.
    /// </summary>
    public void btnSettings_MouseDown() {
        if ( !SettingsMenu.Instance.IsVisible ) {
            SettingsMenu.Instance.ShowAndReturnToCurrentWindowWhenDone();
        }
    }
    public void btnLicenseKey_MouseDown() {
        if ( !LicenseKeyMenu.Instance.IsVisible ) {
            LicenseKeyMenu.Instance.ShowAndReturnToCurrentWindowWhenDone();
        }
    }
    #endregion

    /// <summary>
    /// Takes column and row indices, not a point, and returns null outside the board.
    /// </summary>
    public GameBoardTile GetTileAtZenmevelPoint( GameBoard Board, int col, int row ) {
        if ( col < 0 || col >= Board.Width )
            return null;
        if ( row < 0 || row >= Board.Height )
            return null;

        return Board.Tiles[col, row];
    }

    /// <summary>
    /// Decides which board each cursor drives and sets up or shuts down AI. It must run after
    /// boards are created or replaced.
    /// </summary>
    public void AssignInputsToBoards() {
        bool isNetworkPlay = NetworkHandling.Instance.IsNetworkPlay;
        // In network play, all three cursors drive the local player's board, or none when the
        // player number is out of range.
        if ( isNetworkPlay ) {
            if ( NetworkHandling.Instance.LocalPlayerNumber < Game.Instance.GameBoards.Count )
                BoardMouse = Game.Instance.GameBoards[NetworkHandling.Instance.LocalPlayerNumber];
            else
                BoardMouse = null;
            BoardSecondaryKeyboard = BoardMouse;
            BoardSecondaryKeyboard_ForItemUse = BoardMouse;
            BoardTertiaryKeyboard = BoardMouse;
            BoardTertiaryKeyboard_ForItemUse = BoardMouse;
        } else if ( Game.Instance.NumberLocalPlayers == 2 && Game.Instance.GameBoards.Count == 2 ) {
            // With two local players on two boards, the settings place the mouse and the keyboard.
            // The tertiary cursor follows the mouse board.
            if ( Game.Instance.GameSettings.MouseAssignedToLeftBoard )
                BoardMouse = Game.Instance.GameBoards[0];
            else
                BoardMouse = Game.Instance.GameBoards[1];
            if ( Game.Instance.GameSettings.KeyboardAssignedToLeftBoard )
                BoardSecondaryKeyboard = Game.Instance.GameBoards[0];
            else
                BoardSecondaryKeyboard = Game.Instance.GameBoards[1];
            BoardSecondaryKeyboard_ForItemUse = BoardSecondaryKeyboard;
            BoardTertiaryKeyboard = BoardMouse;
            BoardTertiaryKeyboard_ForItemUse = BoardMouse;
        } else if ( Game.Instance.CurrentGameBoard != null ) {
            // Otherwise, if there is a current board, every cursor drives it.
            BoardMouse = Game.Instance.CurrentGameBoard;
            BoardSecondaryKeyboard = Game.Instance.CurrentGameBoard;
            BoardSecondaryKeyboard_ForItemUse = BoardSecondaryKeyboard;
            BoardTertiaryKeyboard = Game.Instance.CurrentGameBoard;
            BoardTertiaryKeyboard_ForItemUse = BoardTertiaryKeyboard;
        }

        foreach ( GameBoard board in Game.Instance.GameBoards ) {
            // Offline single-player versus games get a BoardAI for each opponent board without
            // one. Every other board's AI is shut down.
            if ( Game.Instance.NumberLocalPlayers == 1 && board.PlayerRelationshipData.IsVs && board.AI == null && board != Game.Instance.CurrentGameBoard
                    && !isNetworkPlay ) { //no AI in network games
                if ( board.AI == null )
                    new BoardAI( board );
            } else {
                if ( board.AI != null )
                    board.AI.Shutdown();
            }
        }

    }

    #region Keyboard Input
    #region BoardSecondaryKeyboard
    /// <summary>
    /// Measured against TotalInGameSeconds. The tertiary cursor uses the same limit.
    /// </summary>
    private const int SECONDARY_CURSOR_TIME_TO_DRAW_AFTER_LAST_ACTIVITY = 20; //graphics frames, as we use game seconds...
    /// <summary>
    /// Static, so mark slots are shared by every instance and by both keyboard cursors.
    /// </summary>
    private static Block[] lastBlocksMarked = new Block[4];
    /// <summary>
    /// The cursor counts as active for 20 units after its last activity. Activity at 50 keeps it
    /// active through 69. The initial -1000 keeps it inactive at start.
    /// </summary>
    public bool SecondaryCursorIsActive {
        get {
            return Game.Instance.TotalInGameSeconds - LastGameSecondOfSecondaryCursorActivity < SECONDARY_CURSOR_TIME_TO_DRAW_AFTER_LAST_ACTIVITY;
        }
    }
    private int LastGameSecondOfSecondaryCursorActivity = -1000;
    //ugly shortened names bc i don't want my stupid long ass lines
    private Dictionary<KeyBind, long> nextAllowedCycle = new Dictionary<KeyBind, long>();
    /// <summary>
    /// nextAllowedCycle holds the first cycle at which each bind may repeat, and both cursors share
    /// it. The visibility timestamp updates on every call, even throttled ones.
    /// </summary>
    private bool RecordSecondaryCursorActivity( KeyBind KeyBind, bool InitialActivation, bool IgnoreDelayCycles ) {
        if ( BoardSecondaryKeyboard == null )
            return false; //should never be hit, but just in case...
        LastGameSecondOfSecondaryCursorActivity = Game.Instance.TotalInGameSeconds;

        // A bind seen for the first time may act at the current cycle.
        if ( !nextAllowedCycle.ContainsKey( KeyBind ) )
            nextAllowedCycle[KeyBind] = BoardSecondaryKeyboard.GameCycle;

        // First presses always act. Repeats act once the board cycle reaches the stored cycle, and
        // acting pushes it forward by KeyboardSpeed.
        bool doIt = InitialActivation || !( nextAllowedCycle[KeyBind] > BoardSecondaryKeyboard.GameCycle );
        if ( doIt )
            nextAllowedCycle[KeyBind] = BoardSecondaryKeyboard.GameCycle + Game.Instance.GameSettings.KeyboardSpeed;

        // IgnoreDelayCycles reports success even when throttled, without moving the next allowed
        // cycle.
        if ( doIt || IgnoreDelayCycles )
            return true;
        else
            return false;
    }

    /// <summary>
    /// Unlike mouse input, keyboard input starts at 0.  Hooray for consistency, I guess?  I don't want to
    /// rewrite my stuff to fix that, so that's this goof.
    /// </summary>
    public int SecondaryCursorColumn = 0;
    /// <summary>
    /// Unlike mouse input, keyboard input starts at 0.  Hooray for consistency, I guess?  I don't want to
    /// rewrite my stuff to fix that, so that's this goof.
    /// </summary>
    public int SecondaryCursorRow = 0;

    /// <summary>
    /// When initializing a new level/game, don't forget to call this
    /// </summary>
    public void ReinitializeSecondaryCursor() {
        // Both cursors start at the top-left cell, (0, 0).
        this.SecondaryCursorColumn = 0;
        this.SecondaryCursorRow = 0;
    }
    
    private enum KeyboardCursorDirection { UP, DOWN, LEFT, RIGHT, };
    /// <summary>
    /// A loaded item makes the cursor move on the item-use board. Drag keys only affect blocks on
    /// the keyboard's own board.
    /// </summary>
    private void MoveSecondaryCursor( KeyboardCursorDirection Direction ) {
        GameBoard relevantBoard = BoardSecondaryKeyboard;
        if ( UsableItemLoadedIntoSecondaryCursor != null )
            relevantBoard = BoardSecondaryKeyboard_ForItemUse;
        if ( relevantBoard == null || relevantBoard.IsGameOver ) return;
        // A held drag key points the block being left in the direction of travel before the move.
        // Holding it and pressing Right at column 3 points that block Right, then moves to column
        // 4.
        if ( relevantBoard == BoardSecondaryKeyboard
            && ActiveKeyBinds[(int)KeyBind.SecondaryBlockDrag] )
            SetDirectionOfBlockAtSecondaryCursor( Direction, relevantBoard );
        switch ( Direction ) {
            case KeyboardCursorDirection.UP:
                SecondaryCursorRow--;
                break;
            case KeyboardCursorDirection.DOWN:
                SecondaryCursorRow++;
                break;
            case KeyboardCursorDirection.LEFT:
                SecondaryCursorColumn--;
                break;
            case KeyboardCursorDirection.RIGHT:
                SecondaryCursorColumn++;
                break;
        }
        // A held reverse drag points the block being entered back toward where the cursor came
        // from. This runs before constraining, so at an edge it looks at the cell beyond the
        // board.
        if ( relevantBoard == BoardSecondaryKeyboard
            && ActiveKeyBinds[(int)KeyBind.SecondaryBlockReverseDrag] ) {
            KeyboardCursorDirection reverseDirection = Direction;
            switch ( Direction ) {
                case KeyboardCursorDirection.UP:
                    reverseDirection = KeyboardCursorDirection.DOWN;
                    break;
                case KeyboardCursorDirection.DOWN:
                    reverseDirection = KeyboardCursorDirection.UP;
                    break;
                case KeyboardCursorDirection.LEFT:
                    reverseDirection = KeyboardCursorDirection.RIGHT;
                    break;
                case KeyboardCursorDirection.RIGHT:
                    reverseDirection = KeyboardCursorDirection.LEFT;
                    break;
            }
            SetDirectionOfBlockAtSecondaryCursor( reverseDirection, relevantBoard );
        }

        // Moves always wrap. They switch boards at the left and right edges only when an item is
        // loaded.
        ConstrainSecondaryCursorPositionToGameBoard( UsableItemLoadedIntoSecondaryCursor != null, true );
    }

    private void SetDirectionOfBlockAtSecondaryCursor( KeyboardCursorDirection Direction, GameBoard SecondaryCursorBoard ) {
        Block block = Game.Instance.GetBlockAtRowCol( SecondaryCursorBoard, SecondaryCursorRow, SecondaryCursorColumn );
        // When a key already claimed the hint colour this frame, only blocks of that colour, or
        // any block when the hint is null, change direction.
        if ( block != null && ( !SecondaryCursorTriedToSetHintColorThisFrame || SecondaryCursorBoard.HintColor == null || SecondaryCursorBoard.HintColor == block.BlockColor ) ) {
            this.SetBlockDirection( block, Direction, false );
        }
    }
    /// <summary>
    /// Board width and height come from the board chosen before any switch, so wrapping uses that
    /// board's size. With width 8, column 8 becomes 0 and column -1 becomes 7.
    /// </summary>
    private void ConstrainSecondaryCursorPositionToGameBoard( bool SwitchBoardsOnLeftOrRightBounds, bool WrapAroundOnOutOfBounds ) {
        GameBoard relevantBoard = BoardSecondaryKeyboard;
        if ( UsableItemLoadedIntoSecondaryCursor != null )
            relevantBoard = BoardSecondaryKeyboard_ForItemUse;
        else
            SwitchBoardsOnLeftOrRightBounds = false;//just in case this got called incorrectly...
        if ( relevantBoard == null ) return;
        // With an item loaded, leaving either side toggles the item board between the mouse board
        // and the keyboard board.
        if ( SecondaryCursorColumn >= relevantBoard.Width ) {
            if ( SwitchBoardsOnLeftOrRightBounds ) {
                if ( BoardSecondaryKeyboard_ForItemUse == BoardMouse )
                    BoardSecondaryKeyboard_ForItemUse = BoardSecondaryKeyboard;
                else
                    BoardSecondaryKeyboard_ForItemUse = BoardMouse;
            }
            if ( WrapAroundOnOutOfBounds )
                SecondaryCursorColumn = 0;
            else
                SecondaryCursorColumn = relevantBoard.Width - 1;
        }
        if ( SecondaryCursorColumn < 0 ) {
            if ( SwitchBoardsOnLeftOrRightBounds ) {
                if ( BoardSecondaryKeyboard_ForItemUse == BoardMouse )
                    BoardSecondaryKeyboard_ForItemUse = BoardSecondaryKeyboard;
                else
                    BoardSecondaryKeyboard_ForItemUse = BoardMouse;
            }
            if ( WrapAroundOnOutOfBounds )
                SecondaryCursorColumn = relevantBoard.Width - 1;
            else
                SecondaryCursorColumn = 0;
        }
        // Rows wrap or clamp but never switch boards.
        if ( SecondaryCursorRow >= relevantBoard.Height ) {
            if ( WrapAroundOnOutOfBounds )
                SecondaryCursorRow = 0;
            else
                SecondaryCursorRow = relevantBoard.Height - 1;
        }
        if ( SecondaryCursorRow < 0 ) {
            if ( WrapAroundOnOutOfBounds )
                SecondaryCursorRow = relevantBoard.Height - 1;
            else
                SecondaryCursorRow = 0;
        }
    }

    /// <summary>
    /// Set-direction keys act on the mouse cell in the level editor, and likewise when the keyboard
    /// cursor is idle on the mouse's board. Otherwise they act on the keyboard cell, respecting the
    /// hint colour, and keep the cursor visible.
    /// </summary>
    private void HandleSecondarySetDirectionInput( KeyBind Bind ) {
        KeyboardCursorDirection rebindDirection = KeyboardCursorDirection.UP;
        switch ( Bind ) {
            case KeyBind.SecondarySetDirectionUp: rebindDirection = KeyboardCursorDirection.UP; break;
            case KeyBind.SecondarySetDirectionDown: rebindDirection = KeyboardCursorDirection.DOWN; break;
            case KeyBind.SecondarySetDirectionLeft: rebindDirection = KeyboardCursorDirection.LEFT; break;
            case KeyBind.SecondarySetDirectionRight: rebindDirection = KeyboardCursorDirection.RIGHT; break;
        }
        if ( Game.Instance.GameMode == GameMode.LevelEditor && Game.Instance.CurrentGameBoard != null ) {
            SetDirectionForBlockOnTile( Game.Instance.CurrentGameBoard, this.LastMouseMove_NonSim_BoardRowIndex, this.LastMouseMove_NonSim_BoardColumnIndex, rebindDirection, false, false );
        } else {
            if ( BoardSecondaryKeyboard == null || BoardSecondaryKeyboard.IsGameOver )
                return;
            if ( BoardSecondaryKeyboard == BoardMouse
                && !SecondaryCursorIsActive ) {
                SetDirectionForBlockOnTile( BoardSecondaryKeyboard, this.LastMouseMove_NonSim_BoardRowIndex, this.LastMouseMove_NonSim_BoardColumnIndex, rebindDirection, false, false );
            } else {
                SetDirectionForBlockOnTile( BoardSecondaryKeyboard, SecondaryCursorRow, SecondaryCursorColumn, rebindDirection, true, false );
                RecordSecondaryCursorActivity( Bind, true, true );
            }
        }
    }
    #endregion
    #region BoardTertiaryKeyboard
    /// <summary>
    /// Starts far in the past so the tertiary cursor is hidden until first used.
    /// </summary>
    private int LastGameSecondOfTertiaryCursorActivity = -1000;

    public int TertiaryCursorColumn = 0;
    public int TertiaryCursorRow = 0;

    public bool TertiaryCursorIsActive
    {
        get
        {
            return Game.Instance.TotalInGameSeconds - LastGameSecondOfTertiaryCursorActivity < SECONDARY_CURSOR_TIME_TO_DRAW_AFTER_LAST_ACTIVITY;
        }
    }

    /// <summary>
    /// Same throttling as RecordSecondaryCursorActivity, keyed by the tertiary binds and timed by
    /// the tertiary board's cycles.
    /// </summary>
    private bool RecordTertiaryCursorActivity( KeyBind KeyBind, bool InitialActivation, bool IgnoreDelayCycles )
    {
        if ( BoardTertiaryKeyboard == null )
            return false; //should never be hit, but just in case...
        LastGameSecondOfTertiaryCursorActivity = Game.Instance.TotalInGameSeconds;

        if ( !nextAllowedCycle.ContainsKey( KeyBind ) )
            nextAllowedCycle[KeyBind] = BoardTertiaryKeyboard.GameCycle;

        bool doIt = InitialActivation || !( nextAllowedCycle[KeyBind] > BoardTertiaryKeyboard.GameCycle );
        if ( doIt )
            nextAllowedCycle[KeyBind] = BoardTertiaryKeyboard.GameCycle + Game.Instance.GameSettings.KeyboardSpeed;

        if ( doIt || IgnoreDelayCycles )
            return true;
        else
            return false;
    }

    public void ReinitializeTertiaryCursor()
    {
        this.TertiaryCursorColumn = 0;
        this.TertiaryCursorRow = 0;
    }

    /// <summary>
    /// The same move, drag and wrap rules as the secondary cursor, using the tertiary binds and
    /// board.
    /// </summary>
    private void MoveTertiaryCursor( KeyboardCursorDirection Direction )
    {
        GameBoard relevantBoard = BoardTertiaryKeyboard;
        if ( UsableItemLoadedIntoTertiaryCursor != null )
            relevantBoard = BoardTertiaryKeyboard_ForItemUse;
        if ( relevantBoard == null || relevantBoard.IsGameOver ) return;
        if ( relevantBoard == BoardTertiaryKeyboard
            && ActiveKeyBinds[(int)KeyBind.TertiaryBlockDrag] )
            SetDirectionOfBlockAtTertiaryCursor( Direction, relevantBoard );
        switch ( Direction )
        {
            case KeyboardCursorDirection.UP:
                TertiaryCursorRow--;
                break;
            case KeyboardCursorDirection.DOWN:
                TertiaryCursorRow++;
                break;
            case KeyboardCursorDirection.LEFT:
                TertiaryCursorColumn--;
                break;
            case KeyboardCursorDirection.RIGHT:
                TertiaryCursorColumn++;
                break;
        }
        if ( relevantBoard == BoardTertiaryKeyboard
            && ActiveKeyBinds[(int)KeyBind.TertiaryBlockReverseDrag] )
        {
            KeyboardCursorDirection reverseDirection = Direction;
            switch ( Direction )
            {
                case KeyboardCursorDirection.UP:
                    reverseDirection = KeyboardCursorDirection.DOWN;
                    break;
                case KeyboardCursorDirection.DOWN:
                    reverseDirection = KeyboardCursorDirection.UP;
                    break;
                case KeyboardCursorDirection.LEFT:
                    reverseDirection = KeyboardCursorDirection.RIGHT;
                    break;
                case KeyboardCursorDirection.RIGHT:
                    reverseDirection = KeyboardCursorDirection.LEFT;
                    break;
            }
            SetDirectionOfBlockAtTertiaryCursor( reverseDirection, relevantBoard );
        }

        ConstrainTertiaryCursorPositionToGameBoard( UsableItemLoadedIntoTertiaryCursor != null, true );
    }

    private void SetDirectionOfBlockAtTertiaryCursor( KeyboardCursorDirection Direction, GameBoard TertiaryCursorBoard )
    {
        // Filters by the tertiary hint flag in the same way as the secondary version.
        Block block = Game.Instance.GetBlockAtRowCol( TertiaryCursorBoard, TertiaryCursorRow, TertiaryCursorColumn );
        if ( block != null && ( !TertiaryCursorTriedToSetHintColorThisFrame || TertiaryCursorBoard.HintColor == null || TertiaryCursorBoard.HintColor == block.BlockColor ) )
        {
            this.SetBlockDirection( block, Direction, false );
        }
    }
    /// <summary>
    /// With an item loaded, the edge switch alternates the tertiary item board with BoardMouse.
    /// </summary>
    private void ConstrainTertiaryCursorPositionToGameBoard( bool SwitchBoardsOnLeftOrRightBounds, bool WrapAroundOnOutOfBounds )
    {
        GameBoard relevantBoard = BoardTertiaryKeyboard;
        if ( UsableItemLoadedIntoTertiaryCursor != null )
            relevantBoard = BoardTertiaryKeyboard_ForItemUse;
        else
            SwitchBoardsOnLeftOrRightBounds = false;//just in case this got called incorrectly...
        if ( relevantBoard == null ) return;
        if ( TertiaryCursorColumn >= relevantBoard.Width )
        {
            if ( SwitchBoardsOnLeftOrRightBounds )
            {
                if ( BoardTertiaryKeyboard_ForItemUse == BoardMouse )
                    BoardTertiaryKeyboard_ForItemUse = BoardTertiaryKeyboard;
                else
                    BoardTertiaryKeyboard_ForItemUse = BoardMouse;
            }
            if ( WrapAroundOnOutOfBounds )
                TertiaryCursorColumn = 0;
            else
                TertiaryCursorColumn = relevantBoard.Width - 1;
        }
        if ( TertiaryCursorColumn < 0 )
        {
            if ( SwitchBoardsOnLeftOrRightBounds )
            {
                if ( BoardTertiaryKeyboard_ForItemUse == BoardMouse )
                    BoardTertiaryKeyboard_ForItemUse = BoardTertiaryKeyboard;
                else
                    BoardTertiaryKeyboard_ForItemUse = BoardMouse;
            }
            if ( WrapAroundOnOutOfBounds )
                TertiaryCursorColumn = relevantBoard.Width - 1;
            else
                TertiaryCursorColumn = 0;
        }
        if ( TertiaryCursorRow >= relevantBoard.Height )
        {
            if ( WrapAroundOnOutOfBounds )
                TertiaryCursorRow = 0;
            else
                TertiaryCursorRow = relevantBoard.Height - 1;
        }
        if ( TertiaryCursorRow < 0 )
        {
            if ( WrapAroundOnOutOfBounds )
                TertiaryCursorRow = relevantBoard.Height - 1;
            else
                TertiaryCursorRow = 0;
        }
    }

    /// <summary>
    /// Mirrors the secondary set-direction handling, passing true so the tertiary hint flag is
    /// checked.
    /// </summary>
    private void HandleTertiarySetDirectionInput( KeyBind Bind )
    {
        KeyboardCursorDirection rebindDirection = KeyboardCursorDirection.UP;
        switch ( Bind )
        {
            case KeyBind.TertiarySetDirectionUp: rebindDirection = KeyboardCursorDirection.UP; break;
            case KeyBind.TertiarySetDirectionDown: rebindDirection = KeyboardCursorDirection.DOWN; break;
            case KeyBind.TertiarySetDirectionLeft: rebindDirection = KeyboardCursorDirection.LEFT; break;
            case KeyBind.TertiarySetDirectionRight: rebindDirection = KeyboardCursorDirection.RIGHT; break;
        }
        if ( Game.Instance.GameMode == GameMode.LevelEditor && Game.Instance.CurrentGameBoard != null )
        {
            SetDirectionForBlockOnTile( Game.Instance.CurrentGameBoard, this.LastMouseMove_NonSim_BoardRowIndex, this.LastMouseMove_NonSim_BoardColumnIndex, rebindDirection, false, true );
        }
        else
        {
            if ( BoardTertiaryKeyboard == null || BoardTertiaryKeyboard.IsGameOver )
                return;
            if ( BoardTertiaryKeyboard == BoardMouse
                && !TertiaryCursorIsActive )
            {
                SetDirectionForBlockOnTile( BoardTertiaryKeyboard, this.LastMouseMove_NonSim_BoardRowIndex, this.LastMouseMove_NonSim_BoardColumnIndex, rebindDirection, false, true );
            }
            else
            {
                SetDirectionForBlockOnTile( BoardTertiaryKeyboard, TertiaryCursorRow, TertiaryCursorColumn, rebindDirection, true, true );
                RecordTertiaryCursorActivity( Bind, true, true );
            }
        }
    }
    #endregion
    
    /// <summary>
    /// Resolves the cell to a tile, and cells outside the board do nothing.
    /// </summary>
    private void SetDirectionForBlockOnTile( GameBoard Board, int Row, int Column, KeyboardCursorDirection Direction, bool RespectKeyboardHintColor, bool CheckTertiaryInsteadOfSecondary ) {
        if ( Board == null )
            return;
        GameBoardTile tile = Game.Instance.GetTileAtRowCol( Board, Row, Column );
        if ( tile == null )
            return;

        SetDirectionForBlockOnTile( tile, Direction, RespectKeyboardHintColor, CheckTertiaryInsteadOfSecondary );
    }

    private void SetDirectionForBlockOnTile( GameBoardTile Tile, KeyboardCursorDirection Direction, bool RespectKeyboardHintColor, bool CheckTertiaryInsteadOfSecondary ) {
        Block block = null;
        // A block claiming the tile takes priority over whatever block sits at its row and column.
        if ( Tile.ClaimedBlock != null )
            block = Tile.ClaimedBlock;
        else
            block = Game.Instance.GetBlockAtRowCol( Tile.Board, Tile.Row, Tile.Col );

        // The hint filter applies only when requested, when that cursor claimed the hint this
        // frame, and when the board has a hint colour. Then only matching blocks change.
        bool shouldCheckForHintColor = CheckTertiaryInsteadOfSecondary ? this.TertiaryCursorTriedToSetHintColorThisFrame : this.SecondaryCursorTriedToSetHintColorThisFrame;
        if ( block != null && ( !RespectKeyboardHintColor || !shouldCheckForHintColor || block.Board == null || block.Board.HintColor == null || block.Board.HintColor == block.BlockColor ) )
           this.SetBlockDirection( block, Direction, false );
    }

    /// <summary>
    /// Gives feedback for a locked block: the sound plays once per distinct block in a row, and a
    /// shake starts if none is running.
    /// </summary>
    private void PlayBlockDirectionLockedSound( Block B ) {
        if ( LastDirectionLockedBlock != B ) {
            LastDirectionLockedBlock = B;
            Game.Instance.PlaySound( "LockBlock" );
        }
        if ( B.OverlayShaker == null )
            B.OverlayShaker = new Shaker( 29, 2 );
    }
    /// <summary>
    /// Outside the level editor, locked blocks only give lock feedback unless the caller allows the
    /// change. Every call site here passes false.
    /// </summary>
    private void SetBlockDirection( Block Block, KeyboardCursorDirection Direction, bool AllowSetIfDirectionLocked ) {
        if ( Block.IsDirectionLocked && !AllowSetIfDirectionLocked && Game.Instance.GameMode != GameMode.LevelEditor )
            PlayBlockDirectionLockedSound( Block );
        else
            switch ( Block.Direction ) {
                // Single-direction blocks take the pressed direction exactly.
                case BlockDirection.Up:
                case BlockDirection.Down:
                case BlockDirection.Left:
                case BlockDirection.Right:
                    switch ( Direction ) {
                        case KeyboardCursorDirection.UP:
                            Block.SetDirection( BlockDirection.Up, Game.Instance.GameMode != GameMode.LevelEditor );
                            break;
                        case KeyboardCursorDirection.DOWN:
                            Block.SetDirection( BlockDirection.Down, Game.Instance.GameMode != GameMode.LevelEditor );
                            break;
                        case KeyboardCursorDirection.LEFT:
                            Block.SetDirection( BlockDirection.Left, Game.Instance.GameMode != GameMode.LevelEditor );
                            break;
                        case KeyboardCursorDirection.RIGHT:
                            Block.SetDirection( BlockDirection.Right, Game.Instance.GameMode != GameMode.LevelEditor );
                            break;
                    }
                    break;
                // Two-way blocks keep their kind and only switch axis.
                case BlockDirection.UpDown:
                case BlockDirection.LeftRight:
                    switch ( Direction ) {
                        case KeyboardCursorDirection.UP:
                        case KeyboardCursorDirection.DOWN:
                            Block.SetDirection( BlockDirection.UpDown, Game.Instance.GameMode != GameMode.LevelEditor );
                            break;
                        case KeyboardCursorDirection.LEFT:
                        case KeyboardCursorDirection.RIGHT:
                            Block.SetDirection( BlockDirection.LeftRight, Game.Instance.GameMode != GameMode.LevelEditor );
                            break;
                    }
                    break;
            }
    }
    #endregion

    /// <summary>
    /// The last block that played the lock sound. Dragging repeatedly over it gives no further
    /// sound until another locked block is hit.
    /// </summary>
    public Block LastDirectionLockedBlock = null;
}
