/*
 * Base class for a screen-space window that holds a list of controls, lays them out as they are
 * added, sizes and positions itself from them, and each frame draws them and routes input to them.
 * Subclasses build their content in SubclassInit. Init runs it once, and
 * ClearAndResetWindowContent runs it again after resetting every layout cursor. The Add* methods
 * create and configure a control and hand it to AddControl, which places it using the current row,
 * column, vertical-group or unioned-area state. Showing the window through
 * ShouldBeDrawnNextGUIFrame sets NeedsPreShow so that PreShow can refresh the controls before
 * display. Render(Vector3) decides whether to draw and calls WindowFunctionCall for immediate-mode
 * GUI; Render(UnityRenderer) draws the sprite panel and backdrops; OnInput and
 * TryHandleMouseWheelInternal claim clicks and wheel movement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractZenmevelWindow
{
	/// <summary>
	/// Builds the window's controls. Init calls it only while hasInitialized is false, and it runs
	/// again after ClearAndResetWindowContent has emptied the control lists.
	/// </summary>
	protected abstract void SubclassInit();

	protected virtual void SubclassReinitializeForNewGame() { }

	/// <summary>
	/// Every control the window draws, in the order added. Both render loops, SetFromControls, the
	/// stagger layout and mouse-wheel routing walk this list, and for the wheel the first control
	/// that handles it wins.
	/// </summary>
	protected List<AbstractZenmevelControl> controls = new List<AbstractZenmevelControl>();
	/// <summary>
	/// Buttons added by AddFreestandingButton. They also sit in controls, so they are drawn and
	/// measured like the rest but are never placed by the automatic layout.
	/// </summary>
	protected List<ZenmevelButton> freestandingButtons = new List<ZenmevelButton>();
	/// <summary>
	/// The content rectangle. When the background is drawn, Render(Vector3) rewrites its x and y on
	/// every draw to 6 pixels inside windowBoxBounds, so between frames the box, not this rect,
	/// holds the window's position.
	/// </summary>
	private Rect bounds = new Rect( 0, 0, 0, 0 );
	/// <summary>
	/// Outer box, 6 pixels larger than bounds on every side (12 wider and 12 taller). A negative
	/// width means it has not been computed yet: Render(Vector3) then builds it from bounds, and
	/// SetFromControls leaves it alone.
	/// </summary>
	public Rect windowBoxBounds = new Rect( -1f, -1f, -1f, -1f );
	public Rect Bounds
	{
		get
		{
			return bounds;
		}
	}
	/// <summary>
	/// Cursor for the next control inside an open row or vertical group. INVALID_COORDINATE_VALUE
	/// (-999) marks that no row is open, and BeginRow replaces it with the row origin.
	/// </summary>
	protected int nextControlWithinRowXMin = INVALID_COORDINATE_VALUE;
	protected int nextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
	/// <summary>
	/// Origin of the next stand-alone row in the current column. Each control added outside a row
	/// lands here and pushes the Y down by its height plus LAYOUT_PADDING.
	/// </summary>
	protected int nextRowOfControlsXMin;
	protected int nextRowOfControlsYMin;
	private const int INVALID_COORDINATE_VALUE = -999;
	/// <summary>
	/// Gap AddControl leaves after each control: to its right in a row, below it in a column.
	/// Vertical-group members get it below each one, but it is not added to the row height for
	/// them.
	/// </summary>
	public const int LAYOUT_PADDING = 2;
	public const int WINDOW_OVERFLOW = 22;
	public const int WINDOW_TOP_PADDING = 6;
	public const int WINDOW_LEFT_PADDING = 6;
	public const int WINDOW_BOTTOM_PADDING = 6;
	public const int WINDOW_RIGHT_PADDING = 6;
	public const int TOOLTIP_Y_PADDING = 30;

	/// <summary>
	/// One-shot switch. SetFromControls copies it to a local and clears it, so setting it logs the
	/// sizing steps of only the next SetFromControls call on any window.
	/// </summary>
	public static bool Debug_SetFromControls = false;

	/// <summary>
	/// Alpha from 0 to 1 applied to the panel, the backdrops and GUI.color. UpdateNonSim raises it
	/// toward 1 while the window is shown and snaps it to 1 while hidden.
	/// </summary>
	public float FadeInAmount = 1f;
	public float FadeInSpeed = 3f;

	private string toolbarText = string.Empty;
	public int ToolbarHeight
	{
		get
		{
			return toolbarSize.Height;
		}
	}
	public int ToolbarWidth
	{
		get
		{
			return toolbarSize.Width;
		}
	}
	/// <summary>
	/// Measured size of toolbarText, zero when the text is empty. SetFromControls adds its height
	/// to the window height, and both render paths push the controls' sub-window down by it.
	/// </summary>
	private ZenmevelSize toolbarSize;
	/// <summary>
	/// Font and size are read only when ToolbarText changes, so set them before the text; changing
	/// them afterwards does not re-measure toolbarSize.
	/// </summary>
	public BitmapFontType ToolbarTextFont = BitmapFontType.EarthADGradient;
	public float ToolbarTextCharacterSize = 18f;

	/// <summary>
	/// Largest right and bottom control edges seen so far. AddControl raises them, and so does
	/// either render loop when a control grows by more than a pixel; the unioned-area methods save
	/// and restore them.
	/// </summary>
	private float controlXMax;
	private float controlYMax;

	/// <summary>
	/// OnInput calls this on a mouse-down outside the 30-pixel margin around windowBoxBounds,
	/// passing true for a right click.
	/// </summary>
	public ZenmevelButtonClickDelegate ClickOutsideThisWindowDelegate = null;

	public DrawLayer DrawLayer = DrawLayer.GUI_MainWindowsUnsorted;
	public bool IsPopupAndShouldPreventOtherInput = false;
	public bool CanBeAutoClosed = true;
	/// <summary>
	/// A palette-style window can be shown without ShouldBeDrawnNextGUIFrame first asking the GUI
	/// manager to hide all windows.
	/// </summary>
	public bool IsPaletteStyleWindow = false;
	/// <summary>
	/// When false, Render(Vector3) uses windowBoxBounds as it stands, without building it or
	/// snapping bounds to it; no toolbar text is drawn and no OverrideGUIStyle box is drawn.
	/// </summary>
	public bool IsWindowBackgroundDrawn = true;
	/// <summary>
	/// When false, every control added afterwards, freestanding buttons included, has its mouse
	/// input switched off.
	/// </summary>
	public bool ShouldConsumeMouseClicksWithinThemBeforeGameDoes = true;
	public bool AllowsDragging = true;
	public bool SkipsRenderDuringGameOverAnimations = false;
	public bool IsTooltipStyleWindow = false;
	public bool ShouldDrawUnderlyingBox = true;
	/// <summary>
	/// When false, new controls are added with mouse input off, and OnInput never treats a click as
	/// inside the window.
	/// </summary>
	public bool CanReceiveMouseInput = true;
	public int CenteringOffsetX = 0;
	/// <summary>
	/// Set by AddControl for ZenmevelTextbox instances and dropdowns, and by AddMultilineTextbox;
	/// ClearAndResetWindowContent does not clear either flag.
	/// </summary>
	public bool ContainsTextbox = false;
	public bool ContainsDropdown = false;
	public bool AllowsTitleScreenWindowOpeningButtons = false;
	public bool AllowsSettingsButton = false;
	public bool IsInterruptWindow = false;
	public bool SuppressesGameHUD = false;
	public bool ShouldDrawUnderlyingDarkness = false;
	public bool ShouldDrawUnderlyingWhiteness = false;
	public bool AllowsKeyboardNavigation = true;
	public bool DoesNotImpactOtherWindows = false;
	public bool ShowEvenDuringCutscene = false;
	public bool ShowsEvenWhenHasInterruptWindow = false;
	private bool isVisible = false;
	public bool ShouldBeDrawnNextGUIFrame
	{
		get
		{
			return isVisible;
		}
		set
		{
			// Showing a non-palette window first asks the GUI manager to hide every window. The
			// NeedsPreShow checks below then read isVisible as it stands after that call.
			if ( value && !IsPaletteStyleWindow )
			{
				ZenmevelGUIManager.Instance.HideAllWindows();
			}
			// Hiding always cancels a pending PreShow. Showing requests one only on a change from
			// hidden to shown, so setting true again on a visible window does not request it
			// again.
			if ( value == false )
			{
				NeedsPreShow = false;
			}
			else if ( isVisible == false )
			{
				NeedsPreShow = true;
			}
			isVisible = value;
		}
	}

	/// <summary>
	/// Set when the window goes from hidden to shown; cleared by PreShow or by hiding the window.
	/// </summary>
	public bool NeedsPreShow = false;
	/// <summary>
	/// The same state as ShouldBeDrawnNextGUIFrame: showing a window this way hides the others
	/// (unless it is palette-style) and runs its PreShow once.
	/// </summary>
	public bool IsVisible
	{
		get { return ShouldBeDrawnNextGUIFrame; }
		set { ShouldBeDrawnNextGUIFrame = value && !( IsUnavailableInTrialMode && Game.Instance.IsTrialModeEffective ); }
	}
	/// <summary>
	/// A visible non-palette window with this set counts as the menu being open (GameDisplay).
	/// </summary>
	public bool CountsAsMainMenuWindow = true;
	/// <summary>
	/// Marks a window that trial mode does not offer: IsVisible stays false for it in trial mode
	/// (GameLoop shows the editor palettes that way), and ShowWindow shows the trial notice.
	/// </summary>
	public bool IsUnavailableInTrialMode = false;
	/// <summary>
	/// A popup drawn over darkness and centred on screen each time it is shown.
	/// </summary>
	public bool IsCenteredDarkness
	{
		get { return isCenteredDarkness; }
		set { isCenteredDarkness = value; ShouldDrawUnderlyingDarkness = value; }
	}
	private bool isCenteredDarkness = false;
	/// <summary>
	/// A skin style drawn behind the window in place of the panel.
	/// </summary>
	public GUIStyle OverrideGUIStyle = null;

	protected AbstractZenmevelWindow()
	{
		// Every window registers itself with the GUI manager as it is built, so
		// ZenmevelGUIManager.Instance must exist before any window is constructed.
		ZenmevelGUIManager.Instance.AllWindows.Add( this );
	}
	/// <summary>
	/// Render(Vector3) sets this to true each time it draws with a background; nothing in this
	/// class sets it back to false.
	/// </summary>
	public bool WasDrawnLastNonInterruptRepaint = false;
	private bool hasInitialized = false;
	/// <summary>
	/// When false, AddControl puts every control at (0,0) and leaves the layout cursors alone, so
	/// the subclass must place controls itself through childBounds.
	/// </summary>
	protected bool autoLayoutEnabled = true;
	/// <summary>
	/// These two flags choose AddControl's placement branch: plain column, side by side within a
	/// row, or stacked within a vertical group inside a row. The group flag is read only while a
	/// row is open.
	/// </summary>
	private bool addingControlsToRow = false;
	private bool addingControlsToVerticalGroupWithinRow = false;
	private int widthOfCurrentColumn = 0;
	/// <summary>
	/// The Y that EndLayoutColumnAndStartAnother returns the cursor to, so each new column starts
	/// level with the top of the current horizontal section. It stays 0 until
	/// EndLayoutHorizontalSectionAndStartAnother records a section top.
	/// </summary>
	private int nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = 0;
	private int heightOfCurrentRow = 0;
	private int widthOfCurrentVerticalGroupWithinRow = 0;
	/// <summary>
	/// Snapshot of the vertical layout state taken by BeginUnionedArea; each alternate block in the
	/// area restarts from it.
	/// </summary>
	private float topOfUnionedArea_ControlYMax = 0;
	private int topOfUnionedArea_NextRowOfControlsYMin = 0;
	private int topOfUnionedArea_NextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
	private int topOfUnionedArea_WidthOfCurrentColumn = 0;
	private int topOfUnionedArea_HeightOfCurrentRow = 0;
	private int topOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = 0;
	/// <summary>
	/// Running maxima over all alternate blocks of a unioned area, which EndUnionedArea continues
	/// from. Only ClearAndResetWindowContent resets them, so a later unioned area in the same build
	/// starts from the earlier one's maxima.
	/// </summary>
	private float bottomOfUnionedArea_ControlXMax = 0;
	private float bottomOfUnionedArea_ControlYMax = 0;
	private int bottomOfUnionedArea_NextRowOfControlsXMin = 0;
	private int bottomOfUnionedArea_NextRowOfControlsYMin = 0;
	private int bottomOfUnionedArea_NextControlWithinRowXMin = INVALID_COORDINATE_VALUE;
	private int bottomOfUnionedArea_NextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
	private int bottomOfUnionedArea_WidthOfCurrentColumn = 0;
	private int bottomOfUnionedArea_HeightOfCurrentRow = 0;
	private int bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = 0;

	/// <summary>
	/// The within-row cursor starts at LAYOUT_PADDING (2,2) while the row cursor starts at 0. Then
	/// SubclassInit adds the controls. hasInitialized is set only after SubclassInit returns, so if
	/// it throws, the next call tries again.
	/// </summary>
	public void Init()
	{
		if ( hasInitialized ) return;
		nextControlWithinRowXMin = LAYOUT_PADDING;
		nextControlWithinRowYMin = LAYOUT_PADDING;
		SubclassInit();
		hasInitialized = true;
	}

	/// <summary>
	/// Empties the control lists, leaves scroll-area mode and returns every layout cursor and
	/// unioned-area record to its starting value, then forces Init to run SubclassInit again so the
	/// subclass rebuilds from scratch. Bounds, windowBoxBounds, the toolbar and the ContainsTextbox
	/// and ContainsDropdown flags are kept.
	/// </summary>
	public void ClearAndResetWindowContent()
	{
		controls.Clear();
		freestandingButtons.Clear();
		scrollAreaControls.Clear();
		isInScrollArea = false;
		scrollAreaScrollY = 0;
		controlXMax = 0;
		controlYMax = 0;
		nextRowOfControlsXMin = 0;
		nextRowOfControlsYMin = 0;
		nextControlWithinRowXMin = INVALID_COORDINATE_VALUE;
		nextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
		addingControlsToRow = false;
		addingControlsToVerticalGroupWithinRow = false;
		widthOfCurrentColumn = 0;
		nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = 0;
		topOfUnionedArea_ControlYMax = 0;
		topOfUnionedArea_NextRowOfControlsYMin = 0;
		topOfUnionedArea_NextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
		topOfUnionedArea_WidthOfCurrentColumn = 0;
		topOfUnionedArea_HeightOfCurrentRow = 0;
		topOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = 0;
		bottomOfUnionedArea_ControlXMax = 0;
		bottomOfUnionedArea_ControlYMax = 0;
		bottomOfUnionedArea_NextRowOfControlsXMin = 0;
		bottomOfUnionedArea_NextRowOfControlsYMin = 0;
		bottomOfUnionedArea_NextControlWithinRowXMin = INVALID_COORDINATE_VALUE;
		bottomOfUnionedArea_NextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
		bottomOfUnionedArea_WidthOfCurrentColumn = 0;
		bottomOfUnionedArea_HeightOfCurrentRow = 0;
		bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = 0;

		hasInitialized = false;
		Init();
	}

	public bool HasInitialized
	{
		get
		{
			return hasInitialized;
		}
	}

	/// <summary>
	/// Initialises if needed and clears NeedsPreShow. The subclass updates its content before a
	/// centred-darkness window is recentred, so the centring uses any size the subclass just set.
	/// Each control's OnPreShow runs last.
	/// </summary>
	public void PreShow()
	{
		if ( hasInitialized == false )
		{
			Init();
		}

		NeedsPreShow = false;
		SubclassPreShow();
		if ( isCenteredDarkness )
			CenterWindow();
		for ( int i = 0; i < controls.Count; i++ )
		{
			AbstractZenmevelControl cur = controls[i];
			cur.OnPreShow();
		}
	}
	protected virtual void SubclassPreShow()
	{
		//defined by subclass
	}
	/// <summary>
	/// Render(Vector3) consults this only on the last OnGUI call before a repaint, and only if the
	/// earlier check allowed drawing; returning false skips drawing for that call.
	/// </summary>
	protected virtual bool SubclassPreRender()
	{
		return true;
	}
	/// <summary>
	/// Render(Vector3) calls this first on every call; returning false skips both the draw and the
	/// PreRender check.
	/// </summary>
	public virtual bool SubclassAlwaysRunThisBeforeAnyRenderCall_MayDecideNotToRender()
	{
		return true; //defined by subclass
	}
	protected virtual void SubclassCustomRender( UnityRenderer R )
	{
		//defined by subclass
	}
	protected virtual void SubclassPostRender()
	{
		//defined by subclass
	}
	public virtual void PerformPreGUILogic()
	{
	}

	public void ReinitializeForNewGame()
	{
		SubclassReinitializeForNewGame();
	}

	/// <summary>
	/// SetBounds and SetSize replace bounds but leave windowBoxBounds as it was, and SetSize also
	/// moves the window to (0,0). Render(Vector3) rebuilds the box from bounds only while the box
	/// width is still negative.
	/// </summary>
	protected void SetBounds( Rect Rectangle )
	{
		bounds = Rectangle;
	}
	protected void SetSize( int Width, int Height )
	{
		bounds = new Rect( 0, 0, Width, Height );
	}
	/// <summary>
	/// The early return compares against rounded coordinates. With bounds at (100.4, 50),
	/// SetPosition(100, 50) returns at once and leaves both bounds and the box untouched.
	/// </summary>
	protected void SetPosition( float NewX, float NewY )
	{
		// we'll try not to do it more than once
		if ( NewX == Mathf.RoundToInt( this.bounds.x ) && NewY == Mathf.RoundToInt( this.bounds.y ) ) return;

		bounds = new Rect( NewX, NewY, bounds.width, bounds.height );
		// Keeps the outer box 6 pixels outside bounds on each side; Render(Vector3) reads the
		// window's position back from this box on its next draw.
		this.windowBoxBounds = new Rect( bounds.x - 6f, bounds.y - 6f, bounds.width + 12f, bounds.height + 12f );
	}

	/// <summary>
	/// Moves a proposed position back inside PermittedRectangle on each axis separately. The shift
	/// equals the overflow but never exceeds the free space on the opposite side, and with no free
	/// space there it makes no shift. Example: with PermittedRectangle.X at 0 and NewX at -50 the
	/// overflow is 50; if the permitted Right minus our Right leaves 650 free, the window moves +50
	/// to X 0, but with only 30 free it moves +30 to X -20.
	/// </summary>
	protected void SetPositionSuchThatWillRemainFullyWithinRectangle( int NewX, int NewY, ZenmevelRectangle PermittedRectangle )
	{
		ZenmevelRectangle prospectiveUs = ZenmevelRectangle.Create( NewX, NewY, (int)this.bounds.width, (int)this.bounds.height );
		int overflowX = 0, overflowY = 0;

		// Only one side is examined per axis: the left (or top) check wins, and the right (or
		// bottom) edge is tested only when the left (or top) is inside.
		if ( prospectiveUs.X < PermittedRectangle.X )
		{
			int overflowAmount = PermittedRectangle.X - prospectiveUs.X;
			if ( overflowAmount > 0 )
			{
				int freeSpace = PermittedRectangle.Right - prospectiveUs.Right;
				if ( freeSpace > 0 )
				{
					if ( overflowAmount < freeSpace )
						overflowX = overflowAmount;
					else
						overflowX = freeSpace;
				}
			}
		}
		else if ( prospectiveUs.Right > PermittedRectangle.Right )
		{
			int overflowAmount = prospectiveUs.Right - PermittedRectangle.Right;
			if ( overflowAmount > 0 )
			{
				int freeSpace = prospectiveUs.X - PermittedRectangle.X;
				if ( freeSpace > 0 )
				{
					if ( overflowAmount < freeSpace )
						overflowX = -overflowAmount;
					else
						overflowX = -freeSpace;
				}
			}
		}

		if ( prospectiveUs.Y < PermittedRectangle.Y )
		{
			int overflowAmount = PermittedRectangle.Y - prospectiveUs.Y;
			if ( overflowAmount > 0 )
			{
				int freeSpace = PermittedRectangle.Bottom - prospectiveUs.Bottom;
				if ( freeSpace > 0 )
				{
					if ( overflowAmount < freeSpace )
						overflowY = overflowAmount;
					else
						overflowY = freeSpace;
				}
			}
		}
		else if ( prospectiveUs.Bottom > PermittedRectangle.Bottom )
		{
			int overflowAmount = prospectiveUs.Bottom - PermittedRectangle.Bottom;
			if ( overflowAmount > 0 )
			{
				int freeSpace = prospectiveUs.Y - PermittedRectangle.Y;
				if ( freeSpace > 0 )
				{
					if ( overflowAmount < freeSpace )
						overflowY = -overflowAmount;
					else
						overflowY = -freeSpace;
				}
			}
		}

		SetPosition( NewX + overflowX, NewY + overflowY );
	}

	public void SetY( int NewY )
	{
		// we'll try not to do it more than once
		if ( NewY == Mathf.RoundToInt( this.bounds.y ) ) return;

		// The current x is truncated to an int, and SetPosition compares that against the rounded
		// x, so an x of 100.6 becomes 100 and counts as a move.
		SetPosition( (int)this.bounds.x, NewY );
	}

	public void SetX( int NewX )
	{
		// we'll try not to do it more than once
		if ( NewX == Mathf.RoundToInt( this.bounds.x ) ) return;

		SetPosition( NewX, (int)this.bounds.y );
	}

	public void SetWidth( int NewWidth )
	{
		// we'll try not to do it more than once
		if ( NewWidth == Mathf.RoundToInt( this.bounds.width ) ) return;

		// Unlike SetFromControls, width and height changes rebuild the box even while it is still
		// unset.
		this.bounds.width = NewWidth;
		this.windowBoxBounds = new Rect( bounds.x - 6f, bounds.y - 6f, bounds.width + 12f, bounds.height + 12f );
	}

	public void SetHeight( int NewHeight )
	{
		// we'll try not to do it more than once
		if ( NewHeight == Mathf.RoundToInt( this.bounds.height ) ) return;

		this.bounds.height = NewHeight;
		this.windowBoxBounds = new Rect( bounds.x - 6f, bounds.y - 6f, bounds.width + 12f, bounds.height + 12f );
	}

	protected void SetFromControls()
	{
		SetFromControls( 0, 0 );
	}
	protected void SetFromControls( int ExtraWidth, int ExtraHeight )
	{
		SetFromControls( ExtraWidth, ExtraHeight, false );
	}
	/// <summary>
	/// Sizes bounds from the largest right and bottom control edges, starting from the toolbar's
	/// size and optionally counting only visible controls. It adds the extras, adds the toolbar
	/// height to the height, and caps the width at a positive MaxAutosizeWidth; the position is
	/// untouched. Example: with no toolbar, controls reaching x 300 and y 120, and extras of 10 and
	/// 10, bounds become 310 by 130, or 250 by 130 with MaxAutosizeWidth 250.
	/// </summary>
	protected void SetFromControls( int ExtraWidth, int ExtraHeight, bool OmitInvisibleControls )
	{
		bool Debug_SetFromControls = AbstractZenmevelWindow.Debug_SetFromControls;
		AbstractZenmevelWindow.Debug_SetFromControls = false;

		float maximumControlX = toolbarSize.Width;
		float maximumControlY = toolbarSize.Height;
		if ( Debug_SetFromControls ) ZenmevelDebugging.ZenmevelDebugLog( "SetFromControls:" + GetType().Name + ":from toolbar:" + maximumControlX + "," + maximumControlY, Verbosity.Silent );
		for ( int i = 0; i < controls.Count; i++ )
		{
			AbstractZenmevelControl cur = controls[i];
			if ( OmitInvisibleControls && cur.IsVisible == false ) continue;
			if ( cur.childBounds.xMax > maximumControlX )
			{
				maximumControlX = cur.childBounds.xMax;
				if ( Debug_SetFromControls ) ZenmevelDebugging.ZenmevelDebugLog( "SetFromControls:" + GetType().Name + ":expanding width from control index " + i + " type " + cur.GetType().Name + " visibile " + cur.IsVisible + ":" + maximumControlX, Verbosity.Silent );
			}
			if ( cur.childBounds.yMax > maximumControlY )
			{
				maximumControlY = cur.childBounds.yMax;
				if ( Debug_SetFromControls ) ZenmevelDebugging.ZenmevelDebugLog( "SetFromControls:" + GetType().Name + ":expanding height from control index " + i + " type " + cur.GetType().Name + " visibile " + cur.IsVisible + ":" + maximumControlY, Verbosity.Silent );
			}
		}
		maximumControlX += ExtraWidth;
		maximumControlY += ExtraHeight;
		if ( Debug_SetFromControls ) ZenmevelDebugging.ZenmevelDebugLog( "SetFromControls:" + GetType().Name + ":after applying ExtraWidth and ExtraHeight:" + maximumControlX + ":" + maximumControlY, Verbosity.Silent );

		bounds.width = maximumControlX;
		bounds.height = maximumControlY + toolbarSize.Height;

		if ( MaxAutosizeWidth > 0 && MaxAutosizeWidth < bounds.width )
		{
			bounds.width = MaxAutosizeWidth;
		}
		// The box is resized only once it exists (width above 0); before the first draw,
		// Render(Vector3) builds it from these bounds.
		if ( windowBoxBounds.width > 0 )
		{
			windowBoxBounds.width = bounds.width + 12f;
			windowBoxBounds.height = bounds.height + 12f;
		}
	}
	/// <summary>
	/// Zero or less means the width is not capped.
	/// </summary>
	protected int MaxAutosizeWidth = 0;

	/// <summary>
	/// Centres on the game's actual screen size, then shifts 6 further up and left. For a 1920 by
	/// 1080 screen and a 400 by 300 window, bounds start at (754, 384) and the box at (748, 378).
	/// </summary>
	protected void CenterWindow()
	{
		bounds = new Rect( Game.Instance.ActualWidth / 2 - bounds.width / 2 - 6f, Game.Instance.ActualHeight / 2 - bounds.height / 2 - 6f, bounds.width, bounds.height );
		this.windowBoxBounds = new Rect( bounds.x - 6f, bounds.y - 6f, bounds.width + 12f, bounds.height + 12f );
	}
	/// <summary>
	/// The edge-anchored variants put bounds 6 plus the given padding in from the named screen edge
	/// and centre on the other axis where the name says so. For a 1920-wide screen, a 400-wide
	/// window and RightPadding 10, CenterRightWindow sets x to 1920-6-10-400 = 1504.
	/// </summary>
	protected void CenterLeftWindow( int LeftPadding )
	{
		bounds = new Rect( 6 + LeftPadding, Game.Instance.ActualHeight / 2 - bounds.height / 2 - 6f, bounds.width, bounds.height );
		this.windowBoxBounds = new Rect( bounds.x - 6f, bounds.y - 6f, bounds.width + 12f, bounds.height + 12f );
	}
	protected void CenterRightWindow( int RightPadding )
	{
		bounds = new Rect( Game.Instance.ActualWidth - 6 - RightPadding - bounds.width, Game.Instance.ActualHeight / 2 - bounds.height / 2 - 6f, bounds.width, bounds.height );
		this.windowBoxBounds = new Rect( bounds.x - 6f, bounds.y - 6f, bounds.width + 12f, bounds.height + 12f );
	}
	protected void CenterTopRightWindow( int RightPadding, int TopPadding )
	{
		bounds = new Rect( Game.Instance.ActualWidth - 6 - RightPadding - bounds.width, 6 + TopPadding, bounds.width, bounds.height );
		this.windowBoxBounds = new Rect( bounds.x - 6f, bounds.y - 6f, bounds.width + 12f, bounds.height + 12f );
	}
	protected void CenterTopLeftWindow( int LeftPadding, int TopPadding )
	{
		bounds = new Rect( 6 + LeftPadding, 6 + TopPadding, bounds.width, bounds.height );
		this.windowBoxBounds = new Rect( bounds.x - 6f, bounds.y - 6f, bounds.width + 12f, bounds.height + 12f );
	}
	protected void CenterTopWindow( int TopPadding )
	{
		bounds = new Rect( Game.Instance.ActualWidth / 2 - bounds.width / 2 - 6f, 6 + TopPadding, bounds.width, bounds.height );
		this.windowBoxBounds = new Rect( bounds.x - 6f, bounds.y - 6f, bounds.width + 12f, bounds.height + 12f );
	}
	protected void CenterBottomWindow( int BottomPadding )
	{
		bounds = new Rect( Game.Instance.ActualWidth / 2 - bounds.width / 2 - 6f, Game.Instance.ActualHeight - 6 - BottomPadding - bounds.height, bounds.width, bounds.height );
		this.windowBoxBounds = new Rect( bounds.x - 6f, bounds.y - 6f, bounds.width + 12f, bounds.height + 12f );
	}
	protected void CenterBottomRightWindow( int RightPadding, int BottomPadding )
	{
		bounds = new Rect( Game.Instance.ActualWidth - 6 - RightPadding - bounds.width, Game.Instance.ActualHeight - 6 - BottomPadding - bounds.height, bounds.width, bounds.height );
		this.windowBoxBounds = new Rect( bounds.x - 6f, bounds.y - 6f, bounds.width + 12f, bounds.height + 12f );
	}
	protected void CenterBottomLeftWindow( int LeftPadding, int BottomPadding )
	{
		bounds = new Rect( 6 + LeftPadding, Game.Instance.ActualHeight - 6 - BottomPadding - bounds.height, bounds.width, bounds.height );
		this.windowBoxBounds = new Rect( bounds.x - 6f, bounds.y - 6f, bounds.width + 12f, bounds.height + 12f );
	}
	/// <summary>
	/// Covers the whole screen from (0,0) but, unlike the other placement helpers, does not rebuild
	/// windowBoxBounds.
	/// </summary>
	protected void FillScreen()
	{
		bounds = new Rect( 0, 0, Game.Instance.ActualWidth, Game.Instance.ActualHeight );
	}

	public string ToolbarText
	{
		get
		{
			return toolbarText;
		}
		set
		{
			// Re-measures only when the text actually changes; an empty string zeroes the size
			// without calling the renderer.
			if ( toolbarText != value )
			{
				toolbarText = value;
				if ( value == string.Empty )
				{
					toolbarSize.Width = 0;
					toolbarSize.Height = 0;
				}
				else
				{
					toolbarSize = Game.Instance.renderer.MeasureSpriteText( toolbarText, ToolbarTextFont, ToolbarTextCharacterSize );
				}
			}
		}
	}

	/// <summary>
	/// Moves the row cursor right by the widest row or control of the column just ended, and back
	/// up to the current section top. Example: a column whose widest control was 120 wide (122 with
	/// padding), starting at x 0, sends the next controls to x 122 at the section's top Y.
	/// </summary>
	protected void EndLayoutColumnAndStartAnother()
	{
		nextRowOfControlsXMin += widthOfCurrentColumn;
		widthOfCurrentColumn = 0;
		nextRowOfControlsYMin = nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
	}
	/// <summary>
	/// Records the current Y as the top of a new section, so later column breaks return there, then
	/// ends the column and returns X to the left edge. The new section begins at the current
	/// column's Y, not at the tallest column's.
	/// </summary>
	protected void EndLayoutHorizontalSectionAndStartAnother()
	{
		nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = nextRowOfControlsYMin;
		EndLayoutColumnAndStartAnother();
		nextRowOfControlsXMin = 0;
	}

	/// <summary>
	/// Opens a row at the row cursor; AddControl then places controls side by side until EndRow.
	/// Example: at (0,50), adding 80x20 and then 60x30 puts them at (0,50) and (82,50), and the row
	/// becomes 32 tall.
	/// </summary>
	public void BeginRow()
	{
		addingControlsToRow = true;
		heightOfCurrentRow = 0;
		nextControlWithinRowXMin = nextRowOfControlsXMin;
		nextControlWithinRowYMin = nextRowOfControlsYMin;
	}
	/// <summary>
	/// Moves the row cursor down by the row height and widens the column to the row's run.
	/// Continuing the example, the next row starts at y 82 and the column is at least 144 wide; the
	/// within-row cursor goes back to the -999 sentinel.
	/// </summary>
	public void EndRow()
	{
		addingControlsToRow = false;
		nextRowOfControlsYMin += heightOfCurrentRow;
		heightOfCurrentRow = 0;
		if ( widthOfCurrentColumn < nextControlWithinRowXMin - nextRowOfControlsXMin )
		{
			widthOfCurrentColumn = nextControlWithinRowXMin - nextRowOfControlsXMin;
		}
		nextControlWithinRowXMin = INVALID_COORDINATE_VALUE;
		nextControlWithinRowYMin = INVALID_COORDINATE_VALUE;
	}
	/// <summary>
	/// Stacks the following controls downward at the current within-row X. It has effect only
	/// between BeginRow and EndRow, because AddControl checks the row flag first.
	/// </summary>
	protected void BeginVerticalGroupWithinRow()
	{
		addingControlsToVerticalGroupWithinRow = true;
		widthOfCurrentVerticalGroupWithinRow = 0;
	}
	/// <summary>
	/// Moves the within-row X past the group's widest member plus padding and returns Y to the row
	/// top, so the next control or group sits beside this one.
	/// </summary>
	protected void EndVerticalGroupWithinRow()
	{
		addingControlsToVerticalGroupWithinRow = false;
		nextControlWithinRowXMin += widthOfCurrentVerticalGroupWithinRow;
		widthOfCurrentVerticalGroupWithinRow = 0;
		nextControlWithinRowYMin = nextRowOfControlsYMin;
	}
	/// <summary>
	/// These nudge the cursors by a signed amount. The within-row nudges are overwritten by the
	/// next BeginRow, while the row nudges carry forward.
	/// </summary>
	protected void KerningAdjustNextControlWithinRowYMin( int AmountToAdjustBy )
	{
		nextControlWithinRowYMin += AmountToAdjustBy;
	}
	public void KerningAdjustNextControlWithinRowXMin( int AmountToAdjustBy )
	{
		nextControlWithinRowXMin += AmountToAdjustBy;
	}
	protected void KerningAdjustNextRowOfControlsXMin( int AmountToAdjustBy )
	{
		nextRowOfControlsXMin += AmountToAdjustBy;
	}
	protected void KerningAdjustNextRowOfControlsYMin( int AmountToAdjustBy )
	{
		nextRowOfControlsYMin += AmountToAdjustBy;
	}

	/// <summary>
	/// Starts a region where several alternate blocks of controls are laid out from the same
	/// starting point. Only the vertical state is saved here, because the later steps reset X to 0.
	/// </summary>
	protected void BeginUnionedArea()
	{
		this.topOfUnionedArea_ControlYMax = this.controlYMax;
		this.topOfUnionedArea_NextRowOfControlsYMin = this.nextRowOfControlsYMin;
		this.topOfUnionedArea_NextControlWithinRowYMin = this.nextControlWithinRowYMin;
		this.topOfUnionedArea_WidthOfCurrentColumn = this.widthOfCurrentColumn;
		this.topOfUnionedArea_HeightOfCurrentRow = this.heightOfCurrentRow;
		this.topOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = this.nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
	}

	/// <summary>
	/// Ends one block by folding its layout state into the running maxima, then rewinds to the
	/// saved top with X at 0 so the next block starts in the same place. Example: if the area began
	/// at y 100 and the first block ended at y 180, the next block starts again at y 100.
	/// </summary>
	protected void StartNewAlternateContentForUnionedArea()
	{
		UpdateBottomOfUnionedArea();
		this.controlXMax = 0;
		this.controlYMax = this.topOfUnionedArea_ControlYMax;
		this.nextRowOfControlsXMin = 0;
		this.nextRowOfControlsYMin = this.topOfUnionedArea_NextRowOfControlsYMin;
		this.nextControlWithinRowXMin = 0;
		this.nextControlWithinRowYMin = this.topOfUnionedArea_NextControlWithinRowYMin;
		this.widthOfCurrentColumn = this.topOfUnionedArea_WidthOfCurrentColumn;
		this.heightOfCurrentRow = this.topOfUnionedArea_HeightOfCurrentRow;
		this.nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = this.topOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
	}

	/// <summary>
	/// Each field is raised on its own, so the result can mix blocks: a taller block can supply the
	/// Y and a wider one the column width.
	/// </summary>
	private void UpdateBottomOfUnionedArea()
	{
		if ( this.bottomOfUnionedArea_ControlXMax < this.controlXMax )
		{
			this.bottomOfUnionedArea_ControlXMax = this.controlXMax;
		}
		if ( this.bottomOfUnionedArea_ControlYMax < this.controlYMax )
		{
			this.bottomOfUnionedArea_ControlYMax = this.controlYMax;
		}
		if ( this.bottomOfUnionedArea_NextRowOfControlsXMin < this.nextRowOfControlsXMin )
		{
			this.bottomOfUnionedArea_NextRowOfControlsXMin = this.nextRowOfControlsXMin;
		}
		if ( this.bottomOfUnionedArea_NextRowOfControlsYMin < this.nextRowOfControlsYMin )
		{
			this.bottomOfUnionedArea_NextRowOfControlsYMin = this.nextRowOfControlsYMin;
		}
		if ( this.bottomOfUnionedArea_NextControlWithinRowXMin < this.nextControlWithinRowXMin )
		{
			this.bottomOfUnionedArea_NextControlWithinRowXMin = this.nextControlWithinRowXMin;
		}
		if ( this.bottomOfUnionedArea_NextControlWithinRowYMin < this.nextControlWithinRowYMin )
		{
			this.bottomOfUnionedArea_NextControlWithinRowYMin = this.nextControlWithinRowYMin;
		}
		if ( this.bottomOfUnionedArea_WidthOfCurrentColumn < this.widthOfCurrentColumn )
		{
			this.bottomOfUnionedArea_WidthOfCurrentColumn = this.widthOfCurrentColumn;
		}
		if ( this.bottomOfUnionedArea_HeightOfCurrentRow < this.heightOfCurrentRow )
		{
			this.bottomOfUnionedArea_HeightOfCurrentRow = this.heightOfCurrentRow;
		}
		if ( this.bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother < this.nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother )
		{
			this.bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = this.nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
		}
	}

	/// <summary>
	/// Folds in the last block and continues the layout from the furthest state any block reached.
	/// Continuing the example, a second block ending at y 150 still leaves the cursor at y 180.
	/// </summary>
	protected void EndUnionedArea()
	{
		UpdateBottomOfUnionedArea();
		this.controlXMax = 0;
		this.controlYMax = this.bottomOfUnionedArea_ControlYMax;
		this.nextRowOfControlsXMin = 0;
		this.nextRowOfControlsYMin = this.bottomOfUnionedArea_NextRowOfControlsYMin;
		this.nextControlWithinRowXMin = 0;
		this.nextControlWithinRowYMin = this.bottomOfUnionedArea_NextControlWithinRowYMin;
		this.widthOfCurrentColumn = this.bottomOfUnionedArea_WidthOfCurrentColumn;
		this.heightOfCurrentRow = this.bottomOfUnionedArea_HeightOfCurrentRow;
		this.nextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother = this.bottomOfUnionedArea_NextRowOfControlsYMinAfterNextEndLayoutColumnAndStartAnother;
	}

	protected bool OutputBoundsComputationDebug = false;
	/// <summary>
	/// Places a control according to the layout mode, records it and applies the window's input
	/// rules. Outside a row it goes at the row cursor and pushes that cursor down; in a row it goes
	/// at the within-row cursor and pushes it right; in a vertical group it goes there and pushes
	/// it down. Example: two 100x20 controls added with no row open land at (0,0) and (0,22), and
	/// the column becomes 102 wide.
	/// </summary>
	private void AddControl( AbstractZenmevelControl ControlToAdd, int Width, int Height )
	{
		// These flags are only ever turned on here.
		if ( ControlToAdd is ZenmevelTextbox )
		{
			this.ContainsTextbox = true;
		}
		if ( ControlToAdd.IsDropdown )
		{
			this.ContainsDropdown = true;
		}
		if ( OutputBoundsComputationDebug )
		{
			ZenmevelDebugging.ZenmevelDebugLog( "Start", Verbosity.Silent );
			ZenmevelDebugging.ZenmevelDebugLog( nextRowOfControlsXMin.ToString(), Verbosity.Silent );
			ZenmevelDebugging.ZenmevelDebugLog( nextRowOfControlsYMin.ToString(), Verbosity.Silent );
			ZenmevelDebugging.ZenmevelDebugLog( nextControlWithinRowXMin.ToString(), Verbosity.Silent );
			ZenmevelDebugging.ZenmevelDebugLog( nextControlWithinRowYMin.ToString(), Verbosity.Silent );
		}
		int xMin, yMin;
		if ( autoLayoutEnabled )
		{
			if ( addingControlsToRow == false )
			//if neither vertical group nor within central row, address the control as a new row
			{
				xMin = nextRowOfControlsXMin;
				yMin = nextRowOfControlsYMin;
				nextRowOfControlsYMin += Height + LAYOUT_PADDING;
				if ( widthOfCurrentColumn < Width + LAYOUT_PADDING )
				{
					widthOfCurrentColumn = Width + LAYOUT_PADDING;
				}
			}
			else if ( addingControlsToVerticalGroupWithinRow == false )
			//if only within central row, address the control in the row
			{
				xMin = nextControlWithinRowXMin;
				yMin = nextControlWithinRowYMin;
				nextControlWithinRowXMin += Width + LAYOUT_PADDING;
				// Row height is measured from the row top, so a control nudged down by
				// KerningAdjustNextControlWithinRowYMin makes the row taller by that nudge.
				if ( heightOfCurrentRow < yMin - nextRowOfControlsYMin + Height + LAYOUT_PADDING )
				{
					heightOfCurrentRow = yMin - nextRowOfControlsYMin + Height + LAYOUT_PADDING;
				}
			}
			//if within central row AND WITHIN A VERTICAL GROUP within a central row, address the control to a sideways expansion
			else
			{
				xMin = nextControlWithinRowXMin;
				yMin = nextControlWithinRowYMin;
				nextControlWithinRowYMin += Height + LAYOUT_PADDING;
				if ( widthOfCurrentVerticalGroupWithinRow < Width + LAYOUT_PADDING )
				{
					widthOfCurrentVerticalGroupWithinRow = Width + LAYOUT_PADDING;
				}
				// Group members extend the row without trailing padding. A group starting at the
				// row top with two 20-high controls makes the row at least 42 tall (22 + 20).
				if ( heightOfCurrentRow < yMin - nextRowOfControlsYMin + Height )
				{
					heightOfCurrentRow = yMin - nextRowOfControlsYMin + Height;
				}
			}
		}
		else
		{
			xMin = 0;
			yMin = 0;
		}

		Rect ControlBounds = new Rect( xMin, yMin, Width, Height );
		if ( OutputBoundsComputationDebug ) ZenmevelDebugging.ZenmevelDebugLog( ControlBounds.ToString(), Verbosity.Silent );
		ControlToAdd.SetBounds( ControlBounds );
		// The extents come from childBounds as the control holds them after SetBounds, and they
		// feed the growth checks in the render loops.
		if ( ControlToAdd.childBounds.xMax > controlXMax ) { controlXMax = ControlToAdd.childBounds.xMax; }
		if ( ControlToAdd.childBounds.yMax > controlYMax ) { controlYMax = ControlToAdd.childBounds.yMax; }

		// Mouse input is switched off if the window marks all new controls that way, does not
		// consume clicks, or cannot receive mouse input. Once off, nothing here turns it back on.
		if ( AllNewlyAddedControlsDoNotTakeMouseInput ||
			ShouldConsumeMouseClicksWithinThemBeforeGameDoes == false )
		{
			ControlToAdd.CanReceiveMouseInput = false;
		}
		controls.Add( ControlToAdd );
		// Controls added between BeginVerticallyScrollableArea and EndVerticallyScrollableArea are
		// also tracked so they can scroll.
		if ( isInScrollArea )
			scrollAreaControls.Add( ControlToAdd );

		if ( CanReceiveMouseInput == false || ShouldConsumeMouseClicksWithinThemBeforeGameDoes == false )
			ControlToAdd.CanReceiveMouseInput = false;

		if ( OutputBoundsComputationDebug ) ZenmevelDebugging.ZenmevelDebugLog( "Stop", Verbosity.Silent );
	}
	/// <summary>
	/// The bitmap-font label overloads differ only in font, size and vertical centring; the default
	/// is BitmapFontType.ZektonWhiteSmall at 14.
	/// </summary>
	public ZenmevelLabel AddLabel( int Width, int Height, string Text )
	{
		ZenmevelLabel control = new ZenmevelLabel();
		control.SetText( Text, BitmapFontType.ZektonWhiteSmall, 14f );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelLabel AddLabel( int Width, int Height, string Text, BitmapFontType FontType, float CharacterSize )
	{
		ZenmevelLabel control = new ZenmevelLabel();
		control.SetText( Text, FontType, CharacterSize );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelLabel AddLabel( int Width, int Height, string Text, BitmapFontType FontType, float CharacterSize, bool CenterVertically )
	{
		ZenmevelLabel control = new ZenmevelLabel();
		control.CenterVertically = CenterVertically;
		control.SetText( Text, FontType, CharacterSize );
		AddControl( control, Width, Height );
		return control;
	}
	/// <summary>
	/// The label is sized to its measured text width plus 6, with a fixed height of 26 unless a
	/// height is given. A text 94 wide gives a 100 by 26 control.
	/// </summary>
	public ZenmevelLabel AddAutosizedOneLineLabel( string Text )
	{
		ZenmevelLabel control = new ZenmevelLabel();
		control.SetText( Text, BitmapFontType.ZektonWhiteSmall, 14f );
		ZenmevelSize size = control.GetTextSize();
		AddControl( control, size.Width + 6, 26 );
		return control;
	}
	public ZenmevelLabel AddAutosizedOneLineLabel( string Text, BitmapFontType FontType, float CharacterSize )
	{
		ZenmevelLabel control = new ZenmevelLabel();
		control.SetText( Text, FontType, CharacterSize );
		ZenmevelSize size = control.GetTextSize();
		AddControl( control, size.Width + 6, 26 );
		return control;
	}
	public ZenmevelLabel AddAutosizedOneLineLabel( int Height, string Text, BitmapFontType FontType, float CharacterSize )
	{
		ZenmevelLabel control = new ZenmevelLabel();
		control.SetText( Text, FontType, CharacterSize );
		ZenmevelSize size = control.GetTextSize();
		AddControl( control, size.Width + 6, Height );
		return control;
	}
	/// <summary>
	/// The wrap call takes Text by reference, so the label gets the text as the measurement left
	/// it. The control is the wrapped size plus 6 in each direction.
	/// </summary>
	public ZenmevelLabel AddAutosizedMultiLineLabel( string Text, BitmapFontType FontType, float CharacterSize, int MaximumWidth )
	{
		ZenmevelSize size = ZenmevelGUIManager.Instance.MeasureAndWordWrapSpriteTextViaRenderer( ref Text, FontType, CharacterSize, MaximumWidth );
		ZenmevelLabel control = new ZenmevelLabel();
		control.SetText( Text, FontType, CharacterSize );
		AddControl( control, size.Width + 6, size.Height + 6 );
		return control;
	}
	public ZenmevelDoubleBufferedLabel AddDoubleBufferedLabel( int Width, int Height )
	{
		ZenmevelDoubleBufferedLabel control = new ZenmevelDoubleBufferedLabel();
		control.SetFontType( BitmapFontType.ZektonWhiteSmall, 14f );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelDoubleBufferedLabel AddDoubleBufferedLabel( int Width, int Height, BitmapFontType FontType, float CharacterSize )
	{
		ZenmevelDoubleBufferedLabel control = new ZenmevelDoubleBufferedLabel();
		control.SetFontType( FontType, CharacterSize );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelDoubleBufferedLabel AddDoubleBufferedLabel( int Width, int Height, BitmapFontType FontType, float CharacterSize, bool CenterVertically )
	{
		ZenmevelDoubleBufferedLabel control = new ZenmevelDoubleBufferedLabel();
		control.CenterVertically = CenterVertically;
		control.SetFontType( FontType, CharacterSize );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelTextbox AddTextbox( int Width, int Height, string InitialText )
	{
		ZenmevelTextbox control = new ZenmevelTextbox();
		control.SetText( InitialText );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelButton AddButton( int Width, int Height, string Text, ZenmevelButtonClickDelegate ClickDelegate )
	{
		ZenmevelButton control = new ZenmevelButton();
		control.SetText( Text );
		control.SetClickDelegate( ClickDelegate );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelButton AddButton( int Width, int Height, string Text, BitmapFontType FontType, ZenmevelButtonClickDelegate ClickDelegate )
	{
		ZenmevelButton control = new ZenmevelButton();
		control.FontType = FontType;
		control.SetText( Text );
		control.SetClickDelegate( ClickDelegate );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelCraftingButton AddCraftingButton( int Width, int Height, string Text, ZenmevelButtonClickDelegate ClickDelegate )
	{
		ZenmevelCraftingButton control = new ZenmevelCraftingButton();
		control.MainText = Text;
		control.SetClickDelegate( ClickDelegate );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelToggle AddToggle( int Width, int Height, string LabelText, ZenmevelToggleChangedDelegate ChangedDelegate )
	{
		ZenmevelToggle control = new ZenmevelToggle();
		control.SetLabelText( LabelText );
		control.SetChangedDelegate( ChangedDelegate );
		AddControl( control, Width, Height );
		return control;
	}
	/// <summary>
	/// A 20 by 20 toggle with an empty label; ChangedDelegate defaults to null.
	/// </summary>
	public ZenmevelToggle AddSimpleToggle( ZenmevelToggleChangedDelegate ChangedDelegate = null )
	{
		ZenmevelToggle control = new ZenmevelToggle();
		control.SetLabelText( string.Empty );
		control.SetChangedDelegate( ChangedDelegate );
		AddControl( control, 20, 20 );
		return control;
	}
	/// <summary>
	/// Note that Width and Height are just the "header" stuff.  THe value they show is beyond their width.
	/// </summary>
	public ZenmevelSingleSelectDropdown<ItemType> AddSingleSelect<ItemType>( int Width, int Height, IEnumerable<ItemType> Items,
				ZenmevelSingleSelectSelectionChangedDelegate<ItemType> SelectionChangedDelegate,
				ZenmevelSingleSelectItemDelegate<ItemType> ItemDelegate )
	{
		ZenmevelSingleSelectDropdown<ItemType> control = new ZenmevelSingleSelectDropdown<ItemType>();
		control.SetItems( Items );
		control.SetSelectionChangedDelegate( SelectionChangedDelegate );
		control.SetItemDelegateMain( ItemDelegate );
		control.SetItemDelegatePopup( ItemDelegate );
		// The same Height serves as the header height and as the per-item height of both the main
		// display and the popup list.
		control.SetHeightPerItemMain( Height );
		control.SetHeightPerItemPopup( Height );
		AddControl( control, Width, Height );
		return control;
	}

	public ZenmevelSingleSelectDropdown<ItemType> AddSingleSelect<ItemType>( int Width, int Height, IEnumerable<ItemType> Items,
			ZenmevelSingleSelectSelectionChangedDelegate<ItemType> SelectionChangedDelegate,
			ZenmevelSingleSelectItemDelegate<ItemType> ItemDelegateMain,
			ZenmevelSingleSelectItemDelegate<ItemType> ItemDelegatePopup )
	{
		ZenmevelSingleSelectDropdown<ItemType> control = new ZenmevelSingleSelectDropdown<ItemType>();
		control.SetItems( Items );
		control.SetSelectionChangedDelegate( SelectionChangedDelegate );
		control.SetItemDelegateMain( ItemDelegateMain );
		control.SetItemDelegatePopup( ItemDelegatePopup );
		control.SetHeightPerItemMain( Height );
		control.SetHeightPerItemPopup( Height );
		AddControl( control, Width, Height );
		return control;
	}
	/// <summary>
	/// Note that Width and Height are just the "header" stuff.  THe value they show is beyond their width.
	/// </summary>
	public ZenmevelHorizontalSlider<ItemType> AddHorizontalSlider<ItemType>( int Width, int Height, int ValueDisplayWidth, IEnumerable<ItemType> Items,
				ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType> SelectionChangedDelegate = null,
				ZenmevelHorizontalSliderItemDelegate<ItemType> ItemToStringDelegate = null )
	{
		ZenmevelHorizontalSlider<ItemType> control = new ZenmevelHorizontalSlider<ItemType>();
		control.SetItems( Items );
		control.SetValueDisplayWidth( ValueDisplayWidth );
		control.SetSelectionChangedDelegate( SelectionChangedDelegate );
		control.SetItemDelegate( ItemToStringDelegate );
		AddControl( control, Width, Height );
		return control;
	}
	/// <summary>
	/// The layout reserves the given Width plus 26. AddKeyboardNavigableButtonToggleSet,
	/// AddButtonSet and AddZenmevelMultiSelectToggleSet add no such margin.
	/// </summary>
	public ZenmevelButtonTextlineSet AddButtonTextlineSet( int Width, int Height, IEnumerable<TextLine> Items,
				ZenmevelButtonSetItemClicked<TextLine> ItemClickedDelegate )
	{
		Width += 26; //Padding for multi-column sliders.
		ZenmevelButtonTextlineSet control = new ZenmevelButtonTextlineSet();
		control.SetItems( Items );
		control.SetItemClickedDelegate( ItemClickedDelegate );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelHorizontalBarGraph AddHorizontalBarGraph( int Width, int Height, ZenmevelButtonSetItemClicked<BarGraphDataPoint> ItemClickedDelegate )
	{
		Width += 26; //Padding for multi-column sliders.
		ZenmevelHorizontalBarGraph control = new ZenmevelHorizontalBarGraph();
		control.SetItemClickedDelegate( ItemClickedDelegate );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelFlowButtons AddFlowButtons( int Width, int Height, int ItemWidth, int ItemHeight, IEnumerable<TextLine> Items,
				  ZenmevelButtonSetItemClicked<TextLine> ItemClickedDelegate, ZenmevelButtonSetItemMouseoverDelegate<TextLine> ItemMouseoverDelegate )
	{
		Width += 26; //Padding for multi-column sliders.
		ZenmevelFlowButtons control = new ZenmevelFlowButtons();
		control.ItemWidth = ItemWidth;
		control.ItemHeight = ItemHeight;
		control.SetItems( Items );
		control.SetItemClickedDelegate( ItemClickedDelegate );
		control.SetItemMouseoverDelegate( ItemMouseoverDelegate );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelCustomDrawButtons<ItemType> AddCustomDrawButtons<ItemType>( int Width, int Height, int ItemWidth, int ItemHeight, IEnumerable<ItemType> Items,
				ZenmevelButtonSetItemClicked<ItemType> ItemClickedDelegate, ZenmevelButtonSetItemMouseoverDelegate<ItemType> ItemMouseoverDelegate,
				ZenmevelCustomDrawItemDelegate<ItemType> ItemDrawDelegate )
	{
		Width += 26; //Padding for multi-column sliders.
		ZenmevelCustomDrawButtons<ItemType> control = new ZenmevelCustomDrawButtons<ItemType>();
		control.ItemWidth = ItemWidth;
		control.ItemHeight = ItemHeight;
		control.SetItems( Items );
		control.SetItemClickedDelegate( ItemClickedDelegate );
		control.SetItemMouseoverDelegate( ItemMouseoverDelegate );
		control.SetItemDrawDelegate( ItemDrawDelegate );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelButtonToggleSet<ItemType> AddButtonToggleSet<ItemType>( int Width, int Height, ZenmevelSize SizePerItem, IEnumerable<ItemType> Items,
				ZenmevelButtonSetItemClicked<ItemType> ItemClickedDelegate,
				ZenmevelButtonSetItemToGUIContentDelegate<ItemType> ItemToGUIContentDelegate )
	{
		Width += 26; //Padding for multi-column sliders.
		ZenmevelButtonToggleSet<ItemType> control = new ZenmevelButtonToggleSet<ItemType>();
		control.SetItems( Items );
		control.SetItemClickedDelegate( ItemClickedDelegate );
		control.SetItemToGUIContentDelegate( ItemToGUIContentDelegate );
		control.SetSizePerItem( SizePerItem );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelButtonToggleSet_KeyboardNavigable<ItemType> AddKeyboardNavigableButtonToggleSet<ItemType>( int Width, int Height, ZenmevelSize SizePerItem, IEnumerable<ItemType> Items,
				ZenmevelButtonSetItemClickedReversible<ItemType> ItemClickedDelegate,
				ZenmevelButtonSetItemToGUIContentDelegate<ItemType> ItemToGUIContentDelegate )
	{
		ZenmevelButtonToggleSet_KeyboardNavigable<ItemType> control = new ZenmevelButtonToggleSet_KeyboardNavigable<ItemType>();
		control.SetItems( Items );
		control.SetItemClickedDelegate( ItemClickedDelegate );
		control.SetItemToGUIContentDelegate( ItemToGUIContentDelegate );
		control.SetSizePerItem( SizePerItem );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelButtonFileDataSet AddButtonFileDataSet( int Width, int Height, ZenmevelSize SizePerItem, IEnumerable<ZenmevelButtonFileDataSet.FileData> Items,
				ZenmevelButtonSetItemClicked<ZenmevelButtonFileDataSet.FileData> ItemClickedDelegate )
	{
		Width += 26; //Padding for multi-column sliders.
		ZenmevelButtonFileDataSet control = new ZenmevelButtonFileDataSet();
		control.SetItems( Items );
		control.SetItemClickedDelegate( ItemClickedDelegate );
		AddControl( control, Width, Height );
		// Here the per-item size is set after AddControl has placed the control, whereas
		// AddButtonToggleSet sets it before.
		control.SetSizePerItem( SizePerItem );
		return control;
	}
	public ZenmevelGrid AddZenmevelGrid( int Width, int Height )
	{
		Width += 26; //Padding for multi-column sliders.
		ZenmevelGrid control = new ZenmevelGrid();
		AddControl( control, Width, Height );
		return control;
	}
	/// <summary>
	/// The FontType overloads use a border offset of 1 unless one is given.
	/// </summary>
	public ZenmevelLabel AddLabel( int Width, int Height, string Text, FontType FontType )
	{
		return AddLabel( Width, Height, Text, FontType, 1 );
	}
	public ZenmevelLabel AddLabel( int Width, int Height, string Text, FontType FontType, int BorderOffset )
	{
		ZenmevelLabel control = new ZenmevelLabel();
		control.SetText( Text, FontType );
		control.BorderOffset = BorderOffset;
		AddControl( control, Width, Height );
		return control;
	}
	/// <summary>
	/// Measures with the renderer's GUI text at border offset 1, wrapped to MaximumWidth. Unlike
	/// the bitmap-font overload, Text reaches the label unchanged.
	/// </summary>
	public ZenmevelLabel AddAutosizedMultiLineLabel( string Text, FontType FontType, int MaximumWidth )
	{
		ZenmevelSize size = Game.Instance.renderer.MeasureGUIText( Text, MaximumWidth, FontType, 1 );
		ZenmevelLabel control = new ZenmevelLabel();
		control.SetText( Text, FontType );
		AddControl( control, size.Width + 6, size.Height + 6 );
		return control;
	}
	/// <summary>
	/// A button outside the layout, sized to its text in FontType.BlackSemiSmall; the window
	/// places it itself through childBounds (see freestandingButtons).
	/// </summary>
	public ZenmevelButton AddFreestandingButton( string Text, int FontBorderOffset, Color TextBorderColor, ZenmevelButtonClickDelegate ClickDelegate )
	{
		ZenmevelButton control = new ZenmevelButton();
		control.SetText( Text );
		control.SetClickDelegate( ClickDelegate );
		ZenmevelSize size = Game.Instance.renderer.MeasureGUIText( Text, FontType.BlackSemiSmall, FontBorderOffset );
		// Width is the text width plus FREESTANDING_SPACER_X but never below
		// FREESTANDING_SMALL_WIDTH; height is always FREESTANDING_SMALL_HEIGHT.
		control.SetBounds( new Rect( 0, 0, Mathf.Max( ZenmevelButton.FREESTANDING_SMALL_WIDTH, size.Width + ZenmevelButton.FREESTANDING_SPACER_X ),
			ZenmevelButton.FREESTANDING_SMALL_HEIGHT ) );
		control.FontBorderOffset = FontBorderOffset;
		control.TextBorderColor = TextBorderColor;
		// The button bypasses AddControl, so it does not move the layout cursors, raise
		// controlXMax or controlYMax, set the Contains flags or join a scroll area. The same three
		// input rules still apply.
		if ( AllNewlyAddedControlsDoNotTakeMouseInput || CanReceiveMouseInput == false || ShouldConsumeMouseClicksWithinThemBeforeGameDoes == false )
			control.CanReceiveMouseInput = false;
		controls.Add( control );
		freestandingButtons.Add( control );
		return control;
	}
	public ZenmevelButtonSet<ItemType> AddButtonSet<ItemType>( int Width, int Height, int HeightPerItem, IEnumerable<ItemType> Items,
				ZenmevelButtonSetItemClicked<ItemType> ItemClickedDelegate,
				ZenmevelButtonSetItemToGUIContentDelegate<ItemType> ItemToGUIContentDelegate )
	{
		ZenmevelButtonSet<ItemType> control = new ZenmevelButtonSet<ItemType>();
		control.SetItems( Items );
		control.SetHeightPerItem( HeightPerItem );
		control.SetItemClickedDelegate( ItemClickedDelegate );
		control.SetItemToGUIContentDelegate( ItemToGUIContentDelegate );
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelCustomButton AddCustomButton( int Width, int Height )
	{
		ZenmevelCustomButton control = new ZenmevelCustomButton();
		AddControl( control, Width, Height );
		return control;
	}
	public ZenmevelMultilineTextbox AddMultilineTextbox( int Width, int Height, string InitialText )
	{
		ZenmevelMultilineTextbox control = new ZenmevelMultilineTextbox();
		AddControl( control, Width, Height );
		// The text is set after placement. ContainsTextbox is set here directly because AddControl
		// flags only instances of ZenmevelTextbox.
		control.SetText( InitialText );
		this.ContainsTextbox = true;
		return control;
	}
	public ZenmevelMutiSelectToggleSet<ItemType> AddZenmevelMultiSelectToggleSet<ItemType>( int Width, int Height, int HeightPerItem, IEnumerable<ItemType> Items,
				ZenmevelMultiSelectionChangedDelegate<ItemType> SelectionChangedDelegate,
				ZenmevelItemToGUIContentDelegate<ItemType> ItemToGUIContentDelegate,
				ZenmevelItemMouseoverDelegate<ItemType> ItemMouseoverDelegate )
	{
		ZenmevelMutiSelectToggleSet<ItemType> control = new ZenmevelMutiSelectToggleSet<ItemType>();
		control.SetItems( Items );
		control.SetHeightPerItem( HeightPerItem );
		control.SetSelectionChangedDelegate( SelectionChangedDelegate );
		control.SetItemToGUIContentDelegate( ItemToGUIContentDelegate );
		control.SetItemMouseoverDelegate( ItemMouseoverDelegate );
		AddControl( control, Width, Height );
		return control;
	}

	/// <summary>
	/// Scroll state for the vertically scrollable area: its rectangle in window coordinates, the
	/// height of the plane its controls sit on, the current offset, and the controls that move with
	/// it.
	/// </summary>
	private bool isInScrollArea = false;
	private Rect scrollAreaBounds;
	private int scrollAreaInternalHeight;
	private float scrollAreaScrollY = 0;
	private readonly List<AbstractZenmevelControl> scrollAreaControls = new List<AbstractZenmevelControl>();
	/// <summary>
	/// Controls added until EndVerticallyScrollableArea are placed by the caller (childBounds)
	/// within a plane InternalHeight tall, shown through the X,Y,Width,Height area of the window.
	/// Only one such area per window.
	/// </summary>
	protected void BeginVerticallyScrollableArea( int X, int Y, int Width, int Height, int InternalHeight )
	{
		// Clearing the list means a second area replaces the first: the first area's controls stay
		// where they are but no longer scroll.
		scrollAreaControls.Clear();
		scrollAreaBounds = new Rect( X, Y, Width, Height );
		scrollAreaInternalHeight = InternalHeight;
		scrollAreaScrollY = 0;
		isInScrollArea = true;
	}
	/// <summary>
	/// Moves the area's controls from plane coordinates into the window and hides those outside
	/// the area.
	/// </summary>
	protected void EndVerticallyScrollableArea()
	{
		// Leaving area mode stops further controls from joining the list and lets
		// TryScrollVerticallyScrollableArea act. The shift into window coordinates is applied once
		// per call.
		isInScrollArea = false;
		foreach ( AbstractZenmevelControl control in scrollAreaControls )
		{
			control.childBounds.x += scrollAreaBounds.x;
			control.childBounds.y += scrollAreaBounds.y;
		}
		// A zero scroll applies the initial offset of 0 and sets each control's visibility.
		ScrollVerticallyScrollableAreaBy( 0 );
	}
	/// <summary>
	/// Re-clamps the offset to the new plane height and moves the controls by any change. Example:
	/// shrinking the plane from 500 to 300 with a 200-tall area and offset 250 pulls the offset
	/// back to 100 and moves every control 150 down.
	/// </summary>
	protected void AmendVerticallyScrollableAreaHeightOfInternalPlane( int InternalHeight )
	{
		scrollAreaInternalHeight = InternalHeight;
		ScrollVerticallyScrollableAreaBy( 0 );
	}
	/// <summary>
	/// The scroll stays within 0 and the plane height less the area height.
	/// </summary>
	private void ScrollVerticallyScrollableAreaBy( float Amount )
	{
		// Example: a 500 plane and a 200 area keep the offset within 0..300. At 280, a request of
		// +50 clamps to 300, and the delta of 20 moves every control 20 up. A control counts as
		// visible only when it lies wholly inside the area, so one cut by an edge is hidden.
		float newScrollY = Mathf.Clamp( scrollAreaScrollY + Amount, 0, Mathf.Max( 0, scrollAreaInternalHeight - scrollAreaBounds.height ) );
		float delta = newScrollY - scrollAreaScrollY;
		scrollAreaScrollY = newScrollY;
		foreach ( AbstractZenmevelControl control in scrollAreaControls )
		{
			control.childBounds.y -= delta;
			control.IsVisible = control.childBounds.y >= scrollAreaBounds.y && control.childBounds.yMax <= scrollAreaBounds.yMax;
		}
	}
	/// <summary>
	/// Works only after the area is finished and has controls, and only with the mouse over the
	/// area in screen units, based on the origin recorded by the last WindowFunctionCall. One wheel
	/// unit scrolls 30 pixels, and a positive delta moves toward the top of the plane (delta 1
	/// gives -30).
	/// </summary>
	private bool TryScrollVerticallyScrollableArea( float MousewheelDelta )
	{
		if ( scrollAreaControls.Count == 0 || isInScrollArea )
			return false;
		Vector3 mouse = ZenmevelMouseInput.Instance.ExtendedUseEvent.mousePosition;
		Rect screenArea = new Rect( LastWindowLeftX + scrollAreaBounds.x, LastWindowTopY + scrollAreaBounds.y, scrollAreaBounds.width, scrollAreaBounds.height );
		if ( !screenArea.Contains( mouse ) )
			return false;
		ScrollVerticallyScrollableAreaBy( -MousewheelDelta * 30f );
		return true;
	}
	/// <summary>
	/// A label wrapped to the scroll area's width less 40, centred in it at NextY; NextY then moves
	/// below it by SpacingAfter.
	/// </summary>
	public ZenmevelLabel AddSizedLabelForScrollArea( string Text, FontType FontType, int ScrollAreaWidth, Color InnerColor, Color OuterColor, int SpacingAfter, ref float NextY )
	{
		// The label goes through AddControl, so it takes a layout slot, advances the cursor and
		// joins an open scroll area before its position is overwritten. Example: an area 400 wide
		// wraps at 360; a 300 by 40 label at NextY 100 goes to x 50, y 100, and with SpacingAfter
		// 10 NextY becomes 150.
		ZenmevelSize size = Game.Instance.renderer.MeasureGUIText( Text, ScrollAreaWidth - 40, FontType, 1 );
		ZenmevelLabel control = AddLabel( size.Width, size.Height, Text, FontType );
		control.InnerColor = InnerColor;
		control.OuterColor = OuterColor;
		control.childBounds.x = ( ScrollAreaWidth - control.childBounds.width ) / 2f;
		control.childBounds.y = NextY;
		NextY = control.childBounds.yMax + SpacingAfter;
		return control;
	}

	/// <summary>
	/// Lays the controls out as a staircase rising from the bottom right. It walks the list
	/// backwards so the last control ends at the bottom, and each step moves left by XSpacer and up
	/// by the height plus YSpacer. With GroupControlPairsOnSameRow, two consecutive controls share
	/// a step side by side. Positions are written straight into childBounds, measured against the
	/// game's actual screen size.
	/// </summary>
	protected void StaggerControlsFromBottomBottomRight( int Bottom, int Right, int UpperMin, int XSpacer, int YSpacer, int ControlWidth, int ControlHeight,
			bool UseMainMenuOffsets, bool GroupControlPairsOnSameRow, bool IgnoreInvisibleControls )
	{
		if ( controls.Count == 0 ) return;
		// UpperMin is at least 160, and Bottom and Right stay 5 inside the screen.
		if ( UpperMin < 160 ) UpperMin = 160;
		if ( Bottom > Game.Instance.ActualHeight - 5 ) Bottom = Game.Instance.ActualHeight - 5;
		if ( Right > Game.Instance.ActualWidth - 5 ) Right = Game.Instance.ActualWidth - 5;
		// If the staircase would start left of x 10, XSpacer shrinks to fit. Example: Right 300,
		// ControlWidth 200, 10 controls and XSpacer 20 give -100, so XSpacer becomes
		// (300-200-10)/10 = 9 and the start is 10.
		int curX = Right - ControlWidth - ( controls.Count * XSpacer );
		if ( curX < 10 )
		{
			XSpacer = ( Right - ControlWidth - 10 ) / controls.Count;
			curX = Right - ControlWidth - ( controls.Count * XSpacer );
			if ( curX < 10 ) curX = 10;
		}

		int totalHeight = 0;
		float maximumHeightInPair = 0f;
		bool twoToAddPair1 = true;
		// In pair mode each pair counts only its taller member's height, and a single control left
		// over at the end adds nothing.
		for ( int i = 0; i < controls.Count; i++ )
		{
			AbstractZenmevelControl c = controls[i];
			if ( IgnoreInvisibleControls && c.IsVisible == false ) continue;
			if ( GroupControlPairsOnSameRow )
			{
				if ( twoToAddPair1 )
				{
					maximumHeightInPair = c.childBounds.height;
					twoToAddPair1 = false;
				}
				else
				{
					if ( maximumHeightInPair < c.childBounds.height )
					{
						maximumHeightInPair = c.childBounds.height;
					}
					totalHeight += Mathf.RoundToInt( maximumHeightInPair );
					twoToAddPair1 = true;
				}
			}
			else
			{
				totalHeight += Mathf.RoundToInt( c.childBounds.height );
			}
		}
		// The divisor counts all controls, skipped invisible ones included, and YSpacer is lowered
		// to this average, which is at least 1. When the stack needs less than the span, Bottom
		// rises by half the slack so the stack is centred between UpperMin and the original
		// Bottom. Example: Bottom 700, UpperMin 160, three 40-high controls and YSpacer 10 give an
		// average of 140, so YSpacer stays 10; the stack needs 150, and Bottom becomes 700-195 =
		// 505.
		int averageVerticalSpacing = ( Bottom - UpperMin - totalHeight ) / ( controls.Count );
		if ( averageVerticalSpacing < 1 ) averageVerticalSpacing = 1;
		if ( averageVerticalSpacing < YSpacer ) YSpacer = averageVerticalSpacing;

		int requiredSpace = totalHeight + ( YSpacer * ( GroupControlPairsOnSameRow ? ( controls.Count / 2 ) : controls.Count ) );
		if ( requiredSpace < ( Bottom - UpperMin ) )
		{
			Bottom -= ( Bottom - UpperMin - requiredSpace ) / 2;
		}

		curX = Right - ControlWidth;
		int curY = Bottom;
		AbstractZenmevelControl curControl = null;
		AbstractZenmevelControl prevControl = null;
		twoToAddPair1 = true;
		// Continuing the example, the last control's top is at 465, the next at 415 and the first
		// at 365, each 20 further left with XSpacer 20. In pair mode the higher-index member takes
		// the step, and the other goes 6 pixels to its right at the same Y.
		for ( int i = controls.Count - 1; i >= 0; i-- )
		{
			curControl = controls[i];
			if ( IgnoreInvisibleControls && curControl.IsVisible == false ) continue;
			if ( GroupControlPairsOnSameRow )
			{
				if ( twoToAddPair1 )
				{
					curY -= Mathf.RoundToInt( curControl.childBounds.height );
					curControl.childBounds.x = curX;
					curControl.childBounds.y = curY;
					twoToAddPair1 = false;
				}
				else
				{
					if ( prevControl == null ) curControl.childBounds.x = curX;
					else curControl.childBounds.x = curX + 6 + prevControl.childBounds.width;
					curControl.childBounds.y = curY;
					curX -= XSpacer;
					curY -= YSpacer;
					twoToAddPair1 = true;
				}
			}
			else
			{
				curY -= Mathf.RoundToInt( curControl.childBounds.height );
				curControl.childBounds.x = curX;
				curControl.childBounds.y = curY;
				curX -= XSpacer;
				curY -= YSpacer;
			}
			prevControl = curControl;
		}
	}

	/// <summary>
	/// Affects only controls added while it is set; earlier controls keep their setting.
	/// </summary>
	public bool AllNewlyAddedControlsDoNotTakeMouseInput = false;

	/// <summary>
	/// Replaces Game.defPanel as the 9-part sprite of the box drawn by Render(UnityRenderer).
	/// </summary>
	protected Sprite9PartMeshDefinition OverrideBackgroundStyle = null;

	/// <summary>
	/// When null, HandleKeyboardNavigation declines every bind that CustomHandleKeyboard does not
	/// take.
	/// </summary>
	public WindowKeyNavigationMap KeyboardNavigationMap = null;
	public int DrawLightBackgroundIndex = -1;
	/// <summary>
	/// Sprite-renderer pass. The subclass draws first and the window registers with DelayedRenderer
	/// for its draw layer. Then the full-screen backdrops, the panel and the toolbar text are drawn
	/// at FadeInAmount alpha, and each visible control overlapping the window gets RenderNonGUI.
	/// Positions use LastWindowLeftX and LastWindowTopY, so they follow the origin of the last
	/// WindowFunctionCall rather than bounds.
	/// </summary>
	public void Render( UnityRenderer R )
	{
		SubclassCustomRender( Game.Instance.renderer );
		DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );

		Color col = ColorMath.FromAlphaAndColor( Color.white, this.FadeInAmount );

		if ( ShouldDrawUnderlyingDarkness )
		{
			Sprite9PartMeshDefinition darknessOne = Game.defPanelDarkness;
			// The backdrops overshoot the screen by 5 on each side, and the whiteness goes one
			// layer below DrawLayer.
			R.Draw9PartSprite( darknessOne, -5, -5,
				Game.Instance.ActualWidth + 10, Game.Instance.ActualHeight + 10, true, DrawIn.ScreenUnits, col, DrawLayer );
		}
		if ( ShouldDrawUnderlyingWhiteness )
		{
			Sprite9PartMeshDefinition wi = Game.defPanelWhiteness;
			R.Draw9PartSprite( wi, -5, -5,
				Game.Instance.ActualWidth + 10, Game.Instance.ActualHeight + 10, true, DrawIn.ScreenUnits, col, DrawLayer - 1 );
		}
		// With OverrideGUIStyle set, the sprite panel is skipped; WindowFunctionCall draws a
		// GUI.Box in that style instead when the background is drawn.
		if ( ShouldDrawUnderlyingBox && OverrideGUIStyle == null )
		{
			Sprite9PartMeshDefinition def = Game.defPanel;
			if ( this.OverrideBackgroundStyle != null )
				def = this.OverrideBackgroundStyle;

			R.Draw9PartSprite( def, Mathf.RoundToInt( bounds.x ), Mathf.RoundToInt( bounds.y ), Mathf.RoundToInt( bounds.width ), Mathf.RoundToInt( bounds.height ), true, DrawIn.ScreenUnits, col, DrawLayer );
		}

		// The toolbar strip sits 8 above the window origin and is 6 taller than the text, or 0
		// tall when there is no text.
		Rect ToolbarBounds = new Rect( this.LastWindowLeftX, this.LastWindowTopY - 8,
			this.bounds.width, toolbarSize.Height > 0 ? toolbarSize.Height + 6 : 0 );
		if ( IsWindowBackgroundDrawn && this.toolbarText != string.Empty )
		{
			ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer( ToolbarBounds, toolbarText, ToolbarTextFont, ToolbarTextCharacterSize, true, true, DrawLayer );
		}

		Rect WindowBounds = new Rect( this.LastWindowLeftX, this.LastWindowTopY, this.bounds.width, this.bounds.height );
		Rect SubWindowBounds = new Rect( this.LastWindowLeftX + 6, this.LastWindowTopY + 6 + toolbarSize.Height, this.bounds.width, this.bounds.height );


		bool anyControlsResized = true;
		float maxXBeforeRender = this.controlXMax;
		float maxYBeforeRender = this.controlYMax;
		AbstractZenmevelControl control;

		Vector2 maxInternalPosition = lastMousePositionFromTopLeft, mousePositionModified = maxInternalPosition;
		float heightCorrection = 0;
		Rect controlBounds = new Rect( 0f, 0f, 0f, 0f );
		Rect adjustedSubWindowBounds = SubWindowBounds;
		Rect controlPositioningOffset = new Rect( 0f, 0f, 0f, 0f );
		for ( int i = 0; i < controls.Count; i++ )
		{
			control = controls[ i ];

			controlBounds.x = this.LastWindowLeftX + control.childBounds.x;
			controlBounds.y = this.LastWindowTopY + control.childBounds.y - heightCorrection;
			controlBounds.width = control.childBounds.width;
			controlBounds.height = control.childBounds.height;
			// Edges that only touch count as overlapping (see DoRectanglesIntersect).
			if ( control.IsVisible && DoRectanglesIntersect( WindowBounds, controlBounds ) )
			{
				control.LastDrawnInWindow = this;
				control.RenderNonGUI( R, DrawLayer, col, adjustedSubWindowBounds, Vector2.zero, mousePositionModified );
				// During a cutscene or narrative, this pass also feeds the control input directly,
				// using the mouse position recorded by the last Render(Vector3).
				if ( Game.Instance.GetIsCutsceneOrNarrativeActive() )
					control.OnInput( mousePositionModified );
				// Growth of one pixel or less is ignored, so small float changes in a control's
				// size do not move the window.
				if ( control.childBounds.xMax - this.controlXMax > 1.0f )
				{
					anyControlsResized = true;
					this.controlXMax = control.childBounds.xMax;
				}
				if ( control.childBounds.yMax - this.controlYMax > 1.0f )
				{
					anyControlsResized = true;
					this.controlYMax = control.childBounds.yMax;
				}
			}
		}

		// anyControlsResized starts true, so with repositioning on, SetFromControls runs on every
		// pass. The window then shifts left and up by half the growth to stay centred: if
		// controlXMax grew from 300 to 340, bounds.x moves 20 left.
		if ( anyControlsResized && this.ShouldRepositionAutomaticallyWithChangeInControlSize )
		{
			SetFromControls();
			this.bounds.x -= ( this.controlXMax - maxXBeforeRender ) / 2.0f;
			this.bounds.y -= ( this.controlYMax - maxYBeforeRender ) / 2.0f;
		}
	}

	/// <summary>
	/// Off by default. When on, both render passes resize the window from its controls and recentre
	/// it by half of any growth.
	/// </summary>
	private bool shouldRepositionAutomaticallyWithChangeInControlSize;
	protected bool ShouldRepositionAutomaticallyWithChangeInControlSize
	{
		get
		{
			return shouldRepositionAutomaticallyWithChangeInControlSize;
		}
		set
		{
			shouldRepositionAutomaticallyWithChangeInControlSize = value;
		}
	}
	/// <summary>
	/// Claims mouse-down events inside a 30-pixel margin around windowBoxBounds and keeps claiming
	/// mouse events until the next mouse-up. Example: with the box at x 100, a click at x 80 counts
	/// as inside, because the margin starts at 70.
	/// </summary>
	public void OnInput( Vector3 MousePositionFromTopLeft )
	{
		if ( ShouldBeDrawnNextGUIFrame == false ) return;

		Rect outerBounds = new Rect( windowBoxBounds.x - 30, windowBoxBounds.y - 30, windowBoxBounds.width + 60, windowBoxBounds.height + 60 );

		bool ClickIsInBoundsOrMouseAlreadyDown = false;

		// Only a fresh press is tested. While IsMouseDown is set the click stays outside, so a
		// further mouse-down during a held press also reaches ClickOutsideThisWindowDelegate.
		if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
			ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown &&
			IsMouseDown == false )
		{
			ClickIsInBoundsOrMouseAlreadyDown = outerBounds.Contains( MousePositionFromTopLeft );
		}
		if ( this.ClickOutsideThisWindowDelegate != null &&
			ClickIsInBoundsOrMouseAlreadyDown == false &&
			ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
			ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown )
		{
			ClickOutsideThisWindowDelegate( ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right );
		}

		// CanReceiveMouseInput is applied after the outside test. A window that ignores input
		// therefore does not report clicks in its margin as outside, yet it neither consumes them
		// nor starts a held press.
		ClickIsInBoundsOrMouseAlreadyDown = this.CanReceiveMouseInput && ClickIsInBoundsOrMouseAlreadyDown;
		if ( ClickIsInBoundsOrMouseAlreadyDown ||
			IsMouseDown )
		{
			ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
		}
		// IsMouseDown clears on any MouseUp event this window sees, including one outside it.
		if ( ClickIsInBoundsOrMouseAlreadyDown )
		{
			IsMouseDown = true;
		}
		else if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseUp )
		{
			IsMouseDown = false;
		}
	}

	/// <summary>
	/// Whether a press that began inside this window is still held; only OnInput sets and clears
	/// it.
	/// </summary>
	bool IsMouseDown = false;

	/// <summary>
	/// Example: with FadeInSpeed 3 and a delta of 0.1 per call, FadeInAmount goes 0, 0.3, 0.6, 0.9
	/// and then clamps at 1. A hidden window is reset to fully opaque, so fading happens only if
	/// something lowers FadeInAmount while the window is shown.
	/// </summary>
	public void UpdateNonSim()
	{
		if ( ShouldBeDrawnNextGUIFrame )
		{
			if ( FadeInAmount < 1.0f )
			{
				FadeInAmount += FadeInSpeed * World.Instance.GetGameDeltaTime( false );
				if ( FadeInAmount > 1.0f )
					FadeInAmount = 1.0f;
			}
		}
		else
		{
			FadeInAmount = 1.0f;
		}
		SubclassUpdateNonSim( ShouldBeDrawnNextGUIFrame );
	}
	public virtual void SubclassUpdateNonSim( bool ThisWindowShouldActuallyBeDrawing )
	{
	}
	public virtual void HandleKeyDown( KeyCode KeyCode, EventModifiers EventModifiers )
	{
	}

	private Vector3 lastMousePositionFromTopLeft = default( Vector3 );
	private bool shouldRender = true;
	/// <summary>
	/// Immediate-mode pass, run on each OnGUI call. It records the mouse position used by both
	/// control loops and the wheel handler, asks the subclass whether to draw, and calls
	/// WindowFunctionCall at the box's top-left corner.
	/// </summary>
	public void Render( Vector3 MousePositionFromTopLeft )
	{
		if ( this.ShouldSetFocusOnNextRender )
		{
			ShouldSetFocusOnNextRender = false;
		}
		lastMousePositionFromTopLeft = MousePositionFromTopLeft;

		shouldRender = SubclassAlwaysRunThisBeforeAnyRenderCall_MayDecideNotToRender();
		// On the last OnGUI call before a repaint, SubclassPreRender also decides, unless the earlier
		// decision was not to render.
		if ( shouldRender && Game.IsLastOnGUICallBeforeActualRepaint )
			shouldRender = SubclassPreRender();

		if ( this.shouldRender == false )
			return;


		if ( IsWindowBackgroundDrawn )
		{
			// The box is built from bounds only on first use (width -1). After that the position
			// lives in the box and bounds.x and bounds.y are rewritten from it, so moving the
			// window means changing windowBoxBounds or calling SetPosition.
			if ( this.windowBoxBounds.width < 0 )
			{
				this.windowBoxBounds = new Rect( bounds.x - 6f, bounds.y - 6f, bounds.width + 12f, bounds.height + 12f );
			}
			WindowFunctionCall( (int)windowBoxBounds.xMin, (int)windowBoxBounds.yMin );
			this.WasDrawnLastNonInterruptRepaint = true;

			this.bounds.x = windowBoxBounds.x + 6f;
			this.bounds.y = windowBoxBounds.y + 6f;
		}
		else
		{
			// Without a background the box is used as it is, even if it is still at its initial
			// (-1,-1).
			WindowFunctionCall( (int)windowBoxBounds.xMin, (int)windowBoxBounds.yMin );
		}
	}

	/// <summary>
	/// Origin given to the last WindowFunctionCall; when Render(Vector3) makes the call, this is
	/// the box's top-left corner.
	/// </summary>
	private int LastWindowLeftX = 0;
	private int LastWindowTopY = 0;
	private bool ShouldSetFocusOnNextRender = false;

	/// <summary>
	/// Draws the controls with immediate-mode GUI at the given origin, which becomes
	/// LastWindowLeftX and LastWindowTopY for Render(UnityRenderer), the mouse-wheel hit tests and
	/// the scroll-area hits. While MainCameraLogic.Instance is null, nothing is drawn and the
	/// origin is not updated.
	/// </summary>
	public void WindowFunctionCall( int WindowLeftX, int WindowTopY )
	{
		if ( MainCameraLogic.Instance == null )
			return;

		LastWindowLeftX = WindowLeftX;
		LastWindowTopY = WindowTopY;

		// GUI.color tints all later GUI drawing, so it is changed only during a fade, and the
		// finally block restores white even if a control throws. SubclassPostRender runs after the
		// finally block, so an exception skips it.
		if ( FadeInAmount < 1.0f )
		{
			GUI.color = ColorMath.FromAlphaAndColor( Color.white, FadeInAmount );
		}

		try
		{
			Rect ToolbarBounds = new Rect( WindowLeftX, WindowTopY, this.bounds.width, toolbarSize.Height + 6 );
			Rect WindowBounds = new Rect( WindowLeftX, WindowTopY, this.bounds.width, this.bounds.height );
			// Controls get this sub-window rect as their drawing frame: 6 in from the origin and
			// below the toolbar.
			Rect SubWindowBounds = new Rect( WindowLeftX + 6, WindowTopY + 6 + toolbarSize.Height, this.bounds.width, this.bounds.height );
			if ( OverrideGUIStyle != null && IsWindowBackgroundDrawn )
				GUI.Box( WindowBounds, GUIContent.none, OverrideGUIStyle );

			bool anyControlsResized = true;
			float maxXBeforeRender = this.controlXMax;
			float maxYBeforeRender = this.controlYMax;
			AbstractZenmevelControl control;

			Vector2 maxInternalPosition = lastMousePositionFromTopLeft, mousePositionModified = maxInternalPosition;
			float heightCorrection = 0;
			Rect controlBounds = new Rect( 0f, 0f, 0f, 0f );
			Rect adjustedSubWindowBounds = SubWindowBounds;
			Rect controlPositioningOffset = new Rect( 0f, 0f, 0f, 0f );
			for ( int i = 0; i < controls.Count; i++ )
			{
				control = controls[ i ];

				controlBounds.x = WindowLeftX + control.childBounds.x;
				controlBounds.y = WindowTopY + control.childBounds.y - heightCorrection;
				controlBounds.width = control.childBounds.width;
				controlBounds.height = control.childBounds.height;
				// Same overlap, growth and repositioning logic as Render(UnityRenderer), but each
				// control gets its GUI Render instead of RenderNonGUI.
				if ( control.IsVisible && DoRectanglesIntersect( WindowBounds, controlBounds ) )
				{
					control.LastDrawnInWindow = this;
					control.Render( adjustedSubWindowBounds, Vector2.zero, mousePositionModified );
					if ( control.childBounds.xMax - this.controlXMax > 1.0f )
					{
						anyControlsResized = true;
						this.controlXMax = control.childBounds.xMax;
					}
					if ( control.childBounds.yMax - this.controlYMax > 1.0f )
					{
						anyControlsResized = true;
						this.controlYMax = control.childBounds.yMax;
					}
				}
			}

			if ( anyControlsResized && this.ShouldRepositionAutomaticallyWithChangeInControlSize )
			{
				SetFromControls();
				this.bounds.x -= ( this.controlXMax - maxXBeforeRender ) / 2.0f;
				this.bounds.y -= ( this.controlYMax - maxYBeforeRender ) / 2.0f;
			}
		}
		finally
		{
			GUI.color = Color.white;
		}

		SubclassPostRender();
	}

	/// <summary>
	/// Gives the scroll area the first chance. Then each visible control overlapping the window is
	/// offered the wheel in list order until one returns true; controls receive the mouse position
	/// recorded by the last Render(Vector3). Returns false when nothing takes it.
	/// </summary>
	public bool TryHandleMouseWheelInternal( float MousewheelDelta )
	{
		if ( MainCameraLogic.Instance == null )
			return false;
		if ( TryScrollVerticallyScrollableArea( MousewheelDelta ) )
			return true;

		Vector3 MousePositionFromTopLeft = ZenmevelMouseInput.Instance.ExtendedUseEvent.mousePosition;
		int WindowLeftX = LastWindowLeftX;
		int WindowTopY = LastWindowTopY;
		Rect WindowBounds = new Rect( WindowLeftX, WindowTopY, this.bounds.width, this.bounds.height );

		AbstractZenmevelControl control;
		Vector2 maxInternalPosition = lastMousePositionFromTopLeft, mousePositionModified = maxInternalPosition;
		float heightCorrection = 0;
		Rect controlBounds = new Rect( 0f, 0f, 0f, 0f );
		for ( int i = 0; i < controls.Count; i++ )
		{
			control = controls[ i ];
			controlBounds.x = WindowLeftX + control.childBounds.x;
			controlBounds.y = WindowTopY + control.childBounds.y - heightCorrection;
			controlBounds.width = control.childBounds.width;
			controlBounds.height = control.childBounds.height;
			if ( control.IsVisible && DoRectanglesIntersect( WindowBounds, controlBounds ) )
			{
				if ( control.HandleMouseWheel( MousewheelDelta, mousePositionModified ) )
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Edges are inclusive: a rect ending at x 100 and one starting at x 100 count as intersecting.
	/// Only a strict gap on either axis separates them.
	/// </summary>
	private static bool DoRectanglesIntersect( Rect Rectangle1, Rect Rectangle2 )
	{
		if ( Rectangle1.xMax < Rectangle2.xMin || Rectangle2.xMax < Rectangle1.xMin )
			return false;
		if ( Rectangle1.yMax < Rectangle2.yMin || Rectangle2.yMax < Rectangle1.yMin )
			return false;
		return true;
	}

	public void SetFocus()
	{
		ShouldSetFocusOnNextRender = true;
	}

	/// <summary>
	/// While a dropdown is expanded, both tooltip anchors use its popup's top-left corner instead
	/// of this window's bounds.
	/// </summary>
	public int GetTooltipAnchorX()
	{
		if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null )
		{
			return (int)ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds.xMin;
		}
		else
		{
			return (int)this.Bounds.xMin;
		}
	}
	public int GetTooltipAnchorY()
	{
		if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null )
		{
			return (int)ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds.yMin;
		}
		else
		{
			return (int)this.Bounds.yMin;
		}
	}

	/// <summary>
	/// The subclass hook gets the first chance. With a navigation map present every bind counts as
	/// handled, and the confirm bind also stores the map's current control in the GUI manager.
	/// </summary>
	public bool HandleKeyboardNavigation( KeyBind Bind )
	{
		if ( CustomHandleKeyboard( Bind ) )
			return true;

		if ( KeyboardNavigationMap == null )
			return false;

		switch ( Bind )
		{
			case KeyBind.Ingame_ConfirmOrAction2_UKB1:
				ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = this.KeyboardNavigationMap.GetCurrentControl();
				break;
		}
		return true;
	}

	protected virtual bool CustomHandleKeyboard( KeyBind Bind )
	{
		return false;
	}

	public virtual void DoNonGUIRenderStuff( UnityRenderer R )
	{

	}

	public virtual bool DoBlockingWindowNonGUIRenderLogic( UnityRenderer R )
	{
		return false;
	}
}
