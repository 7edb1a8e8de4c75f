using System.IO;
using Ionic.Zip;
using UnityEngine;
/// <summary>
/// ZenmevelMouseInput provides an all-encompassing class that tracks everything to
/// do with the mouse, from the point itself to whether it is a click.
/// 
/// It also provides some convenient retrieval functions for different situations.
/// </summary>
public class ZenmevelMouseInput {
	/// <summary>
	/// Singleton instance
	/// </summary>
	public static readonly ZenmevelMouseInput Instance = new ZenmevelMouseInput();
	/// <summary>
	/// The board input's own mouse state (InputHandling), kept apart from the GUI's Instance.
	/// </summary>
	public static readonly ZenmevelMouseInput NonGUIInstance = new ZenmevelMouseInput();
	public bool PreviousUpdateWasInsideGUIWindow;

	//the type of the original event. May differ from InitialEventType in GUI. Useful for debugging mouse behavior.
	public EventType OriginalEventType = EventType.Ignore;
	
	//the actual Event received on the initial update from Unity
	//keep in mind that this is a struct
	private Event OriginalEvent;
	private Event extendedUseEvent;

	/// <summary>
	/// Returns the live Unity event when there is one, otherwise a blank Event, so callers outside
	/// OnGUI never get null.
	/// </summary>
	public Event ExtendedUseEvent {
		get {
			if ( Event.current == null )
				return new Event();
			else
				return Event.current;
		}
	}
	//the screen point the mouse input was at in the last update. Note that there are some issues
	//that mean if this is constant with the last update the actual exact point may differ
	//for instance sometimes it's 3 off, because Unity tracks and returns mouse inputs when the focus is lost
	//in addition to when they are happening
	public ZenmevelPoint ScreenPoint = ZenmevelPoint.Create( 0, 0 );
	
	//the point on the world that the mouse cursor is currently related to
	public ZenmevelPoint WorldPoint = ZenmevelPoint.Create( 0, 0 );

	//whether or not the mouse location is hovering inside of a GUI window
	public AbstractZenmevelWindow WindowIAmInside;
	public bool InsideGUIWindow;
	public bool InsideGameWindow;

	//whether this is an unhandled left mouse down event, specifically on the first frame of the event. (Within a GUI context)
	//Note that clicks can be restarted within the same frame multiple times, but unless it pressed, then released, then
	//pressed again, all within the same tiny fraction of a second, then this value will only be true on the first mouse
	//down event found. That means that you can check this value before trying to handle a click event, and it's safe.
	public bool RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent;
	public bool IsUnhandledLeftMouseDownFirstEvent;
	//Whether this is an unhandled left mouse down event. This will be true during the same frame as
	//the IsUnhandledLeftMouseDownFirstEvent is true, but also unlike that variable, it matters where these are checked
	//during the frame, and during Update these will always be false. This Ongoing variable will also remain true
	//as long as the button is held down, even though it may pass across multiple frames.
	//NOTE: this can remain soft-stuck in a true state if mouse up is not detected for some reason such as
	//your mouse/game focus is lost while holding
	public bool IsUnhandledLeftMouseDownOngoingEvent;

	public bool IsUnhandledRightMouseDownFirstEvent;
	public bool IsUnhandledRightMouseDownOngoingEvent;

	//whether this frame or GUI is a "Mouse Up," which is to say that the user is lifting their finger or releasing an
	//input key
	public bool IsMouseUpEvent;

	//This component of the class tracks whether a click is a double-click
	public float SecondsSinceLastLeftClick;
	public bool IsLeftDoubleClick;
	public float SecondsSinceLastRightClick;
	public bool IsRightDoubleClick;
	private int lastClickTimerFrame = -1;
	
	//tracks whether the primary, secondary, or middle mouse button is being held down at any time
	public bool LeftBeingHeldDown;
	public bool RightBeingHeldDown;
	public bool MiddleBeingHeldDown;

	private ZenmevelMouseInput() {
	}

	/// <summary>
	/// Maps the stored GUI event's button number to a logical click, swapping left and right when
	/// that key bind is set. Buttons above 2 give Unrecognized.
	/// </summary>
	public ClickType GetOriginalEventClickType() {
		if ( Game.Instance.ActiveKeyBinds[ (int)KeyBind.SwapLeftAndRightMouseButtons ] != 0 ) {
			switch ( OriginalEvent.button ) {
				case 0: return ClickType.Right;
				case 1: return ClickType.Left;
				case 2: return ClickType.Middle;
				default: return ClickType.Unrecognized;
			}
		} else {
			switch ( OriginalEvent.button ) {
				case 0: return ClickType.Left;
				case 1: return ClickType.Right;
				case 2: return ClickType.Middle;
				default: return ClickType.Unrecognized;
			}
		}
	}
	
	/// <summary>
	/// The world point depends on the camera as well as the cursor, so this recomputes it from the
	/// current screen point without reading the mouse again.
	/// </summary>
	public void UpdateWorldPointFromScreenPoint() {
		WorldPoint = Game.Instance.PointFromCursor( ScreenPoint );
	}
	
	//Gets the mouse location for a regular game update. Call this before anything else happens in the game's visual update.
	//Mouse location in graphics engines is typically independent from the main game loop.
	public void UpdateMouseLocationFromUpdate() {
		int newX = Mathf.RoundToInt( Input.mousePosition.x );
		// Unity reports the mouse with y counted from the bottom, so it is flipped to count from
		// the top using the game's actual height.
		int newY = Game.Instance.ActualHeight - Mathf.RoundToInt( Input.mousePosition.y );

		if ( Configuration.GetApplicationPlatform() == RuntimePlatform.OSXEditor ||
				Configuration.GetApplicationPlatform() == RuntimePlatform.OSXPlayer ||
				Configuration.GetApplicationPlatform() == RuntimePlatform.OSXWebPlayer ||
				Configuration.GetApplicationPlatform() == RuntimePlatform.OSXDashboardPlayer ) {
			// On OS X an exact 0,0 reading is dropped, so the corner pixel can never be reported
			// there.
			if ( newX == 0 && newY == 0 ) {
				//ignore the 0,0 point
				return;
			}	
		}
		// A negative y keeps the previous y while x still updates.
		if ( newY < 0 ) { //Invalid values have been seen, especially around the toolbar
			newY = this.ScreenPoint.Y;
		}
		
		
		//if anything has changed
		if ( this.ScreenPoint.X != newX || this.ScreenPoint.Y != newY ) {
			//update the screen point to that, which is always fresh from Unity
			this.ScreenPoint.X = newX;
			this.ScreenPoint.Y = newY;
			
			this.WorldPoint = Game.Instance.PointFromCursor( this.ScreenPoint );
			
			
			this.InsideGUIWindow = false;
			this.WindowIAmInside = null;
			if ( ZenmevelGUIManager.Instance.GetIsZenmevelPointWithinAShownWindow( this.ScreenPoint ) ) {
				this.InsideGUIWindow = true;
			}
			this.InsideGameWindow = true;
			// InsideGameWindow is true at exactly ActualWidth or ActualHeight, because only values
			// strictly beyond the size count as outside.
			if ( this.ScreenPoint.X < 0 || this.ScreenPoint.Y < 0 || this.ScreenPoint.X > Game.Instance.ActualWidth || this.ScreenPoint.Y > Game.Instance.ActualHeight ) {
				this.InsideGameWindow = false;
				this.WindowIAmInside = null;
			} 
		}
	}
	
	/// <summary>
	/// Runs once per GUI event. It copies the event first so later code still sees the original
	/// type after Event.current is marked Used.
	/// </summary>
	public void UpdateMouseLocationFromGUI() {
		OriginalEvent = new Event( Event.current );
		OriginalEventType = OriginalEvent.type;
		extendedUseEvent = new Event( Event.current );

		UpdateMouseLocationFromUpdate();
		
		//clear out variables for use in GUI calls
		if ( Time.frameCount != this.lastClickTimerFrame ) {
			this.lastClickTimerFrame = Time.frameCount;
			this.SecondsSinceLastLeftClick += Game.Instance.GameDeltaTime;
			this.SecondsSinceLastRightClick += Game.Instance.GameDeltaTime;
		}
		this.IsLeftDoubleClick = false;
		this.IsRightDoubleClick = false;
		// The first-event and double-click flags last for one GUI event only. The Ongoing flags
		// are not cleared here and stay set until a mouse-up or a consume.
		this.IsUnhandledLeftMouseDownFirstEvent = false;
		this.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent = false;
		this.IsUnhandledRightMouseDownFirstEvent = false;
		this.IsMouseUpEvent = false;


		switch ( OriginalEventType ) {
			case EventType.MouseDown:
				// These checks use the raw button number, ignoring the left/right swap, while the
				// held-down flags below use the swapped mapping. With the swap on, the physical
				// left button sets the Left flags but RightBeingHeldDown.
				if ( OriginalEvent.button == 0 ) {
					this.IsUnhandledLeftMouseDownFirstEvent = true;
					this.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent = true;
					this.IsUnhandledLeftMouseDownOngoingEvent = true;
					// DoubleClickMilliseconds is converted to seconds, so a setting of 300 gives
					// double clicks within 0.3 s of the previous left press.
					if ( this.SecondsSinceLastLeftClick < ((float)Game.Instance.GameSettings.DoubleClickMilliseconds) / 1000f ) {
						this.IsLeftDoubleClick = true;
					}
					this.SecondsSinceLastLeftClick = 0f;
				}

				if ( OriginalEvent.button == 1 ) {
					this.IsUnhandledRightMouseDownFirstEvent = true;
					this.IsUnhandledRightMouseDownOngoingEvent = true;
					// Right double clicks use the separate DoubleTapMilliseconds setting, not the
					// left-click one.
					if ( this.SecondsSinceLastRightClick < ((float)Game.Instance.GameSettings.DoubleTapMilliseconds) / 1000f ) {
						this.IsRightDoubleClick = true;
					}
					this.SecondsSinceLastRightClick = 0f;
				}
			
				switch (this.ForGUI_GetClickType()) {
					case ClickType.Left: this.LeftBeingHeldDown = true; break;
					case ClickType.Right: this.RightBeingHeldDown = true; break;
					case ClickType.Middle: this.MiddleBeingHeldDown = true; break;
				}
				break;
			case EventType.MouseUp:
				this.IsMouseUpEvent = true;
				if ( OriginalEvent.button == 0 ) {
					//this is up only if can be completely sure it's up
					this.IsUnhandledLeftMouseDownOngoingEvent = false;
				}
				if ( OriginalEvent.button == 1 ) {
					this.IsUnhandledRightMouseDownOngoingEvent = false;
				}
				switch (this.ForGUI_GetClickType()) {
					case ClickType.Left: this.LeftBeingHeldDown = false; break;
					case ClickType.Right: this.RightBeingHeldDown = false; break;
					case ClickType.Middle: this.MiddleBeingHeldDown = false; break;
				}
				break;
		}
	}
	
	/// <summary>
	/// Reads the mouse location (keeping whether it was inside a GUI window before); true when it moved.
	/// </summary>
	public bool Update() {
		this.PreviousUpdateWasInsideGUIWindow = this.InsideGUIWindow;
		int oldX = this.ScreenPoint.X, oldY = this.ScreenPoint.Y;
		UpdateMouseLocationFromUpdate();
		return this.ScreenPoint.X != oldX || this.ScreenPoint.Y != oldY;
	}

	public override string ToString() {
		return "ScreenPoint: " + ScreenPoint + "\nWorldPoint: " + WorldPoint;
	}
	
	public void ConsumeMouseDownEvent() {
		this.ConsumeMouseDownEvent( true, true );
	}
	/// <summary>
	/// Marks the current mouse-down as handled, both in Unity and in the GUI manager. With
	/// SetIsInsideGUIWindow the raw-zone flag stays set for code that checks zones only. Without
	/// ConsumeOngoing the held state carries on for drags.
	/// </summary>
	public void ConsumeMouseDownEvent( bool SetIsInsideGUIWindow, bool ConsumeOngoing ) {
		if ( Event.current != null && Event.current.type == EventType.MouseDown )
				Event.current.type = EventType.Used;
		
		if ( ZenmevelGUIManager.Instance.InitialEventType == EventType.MouseDown )
			ZenmevelGUIManager.Instance.InitialEventType = EventType.Used;
		
		if ( SetIsInsideGUIWindow )
			InsideGUIWindow = true;
		this.IsUnhandledLeftMouseDownFirstEvent = false;
		if ( !SetIsInsideGUIWindow )
			this.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent = false;
		
		if( ConsumeOngoing ) {
			this.IsUnhandledLeftMouseDownOngoingEvent = false;
		}
		this.IsUnhandledRightMouseDownFirstEvent = false;
		if ( ConsumeOngoing ) {
			this.IsUnhandledRightMouseDownOngoingEvent = false;
		}
	}
	public ClickType ForGUI_GetClickType() {
		if ( Game.Instance.ActiveKeyBinds[ (int)KeyBind.SwapLeftAndRightMouseButtons ] != 0 ) {
			// Reads Event.current directly, so this must only be called from inside a GUI event.
			switch (Event.current.button) {
				case 0: return ClickType.Right;
				case 1: return ClickType.Left;
				case 2: return ClickType.Middle;
				default: return ClickType.Unrecognized;
			}
		} else {
			switch (Event.current.button) {
				case 0: return ClickType.Left;
				case 1: return ClickType.Right;
				case 2: return ClickType.Middle;
				default: return ClickType.Unrecognized;
			}
		}
	}
}
