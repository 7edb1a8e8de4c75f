/*
 * Singleton that runs the game's immediate-mode GUI. It keeps every window in AllWindows, and a
 * window counts as open while its ShouldBeDrawnNextGUIFrame flag is set. DrawGUI runs in each GUI
 * pass: it drives floating controls and open windows, sends key presses to windows, lays out the
 * tooltip from the lines controls added during that pass, and runs the single queued click
 * delegate. Render later draws the windows, the fading central-screen message and the tooltip box
 * that DrawGUI placed, and UpdateNonSim ticks windows and counts the message down. Tooltip lines
 * collect in the Next fields, which DrawGUI copies into the Current fields and then empties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZenmevelGUIManager
{
	public const int SCROLLBAR_INNER_PADDING = 6;

	public const int SCROLLBAR_INNER_WIDTH = 14;

	/// <summary>
	/// SCROLLBAR_FULL_WIDTH is the inner width plus the padding on both sides: 14 + 2 × 6 = 26.
	/// </summary>
	public const int SCROLLBAR_FULL_WIDTH = 26;

	public const int SCROLLBAR_HEIGHT = 20;

	public const int NECESSARY_SPACE_BETWEEN_SCREEN_EDGE_AND_WINDOW = 10;

	public const int NECESSARY_SPACE_BETWEEN_WINDOWS = 15;

	private const BitmapFontType DefaultTooltipFont = BitmapFontType.ZektonWhiteBoldForParagraphs;

	/// <summary>
	/// The font-less AddLineToNextTooltip overloads pass this size, and the Next and Current
	/// tooltip fields start at the same 13.
	/// </summary>
	private const float DefaultTooltipCharacterSize = 13f;

	public const float CRAFTING_SUCCESSFUL_MESSAGE_TIME = 3f;

	/// <summary>
	/// Render's central screen message uses the same font and size, written there as literals.
	/// </summary>
	public const BitmapFontType CRAFTING_SUCCESSFUL_MESSAGE_FONT_TYPE = BitmapFontType.UnispaceWhite;

	public const float CRAFTING_SUCCESSFUL_MESSAGE_FONT_SIZE = 32f;

	/// <summary>
	/// Same value as char.MinValue, which InitialCharacter starts with.
	/// </summary>
	public const char NoCharacterReceived = '\0';

	/// <summary>
	/// The constructor is private, so this static field is the only instance.
	/// </summary>
	public static ZenmevelGUIManager Instance = new ZenmevelGUIManager();

	/// <summary>
	/// DrawGUI sets this to zero on the last GUI call before the actual repaint.
	/// </summary>
	public float DeltaTimeSinceLastRepaint;

	/// <summary>
	/// Controls placed straight on the screen. DrawGUI renders them against full-screen bounds only
	/// while floating controls are shown and no interrupt window is open. The hit-test counts their
	/// childBounds.
	/// </summary>
	public List<AbstractZenmevelControl> FloatingControls = new List<AbstractZenmevelControl>();

	/// <summary>
	/// Every query and pass walks this list in order, so list order sets draw order and decides the
	/// result of GetWindowThatIsTakingKeyboardInput.
	/// </summary>
	public List<AbstractZenmevelWindow> AllWindows = new List<AbstractZenmevelWindow>();

	/// <summary>
	/// Set by ShowWindow for windows that are not palette-style, and read by
	/// ShowLastShownWindowOrThis.
	/// </summary>
	public AbstractZenmevelWindow LastShownWindow;

	private GUISkin lastSkinSet;

	/// <summary>
	/// DrawGUI drops this outside cutscenes once the window it was last drawn in is no longer
	/// shown.
	/// </summary>
	public AbstractZenmevelControl ActiveTextbox;

	/// <summary>
	/// While set, ExpandedDropdownWindowBounds counts as GUI in the hit-test, and its window ID is
	/// TOOLTIP_WINDOW_ID + 1.
	/// </summary>
	public AbstractZenmevelControl ExpandedDropdown;

	public Rect ExpandedDropdownWindowBounds;

	/// <summary>
	/// Recomputed by DrawGUI on each pass outside cutscenes. While it is true, AddLineToNextTooltip
	/// drops every line that lacks DropdownItem priority, so the dropdown's own items fill the
	/// tooltip.
	/// </summary>
	public bool RenderedExpandedDropdownLastFrame;

	/// <summary>
	/// False makes DrawGUI return at once and makes the hit-test report false. Render checks only
	/// Game.Instance.DisableGUI.
	/// </summary>
	public bool ShouldRenderAnyGUI = true;

	private bool shouldShowFloatingControls = true;

	/// <summary>
	/// Stamped only when a dropdown that was actually expanded gets closed by either close method.
	/// </summary>
	public DateTime LastDropdownExpandedChangedTime = DateTime.Now;

	/// <summary>
	/// The tooltip being built during the current pass. AddLineToNextTooltip fills it, and DrawGUI
	/// copies it to the Current fields and resets the text to empty.
	/// </summary>
	private string NextToolTipText = string.Empty;

	private BitmapFontType NextToolTipFont = BitmapFontType.ZektonWhiteBoldForParagraphs;

	private float NextToolTipCharacterSize = 13f;

	private Color NextToolTipColor = ColorMath.White;

	private TooltipAnchoringType NextTooltipAnchoringType;

	private int NextToolTipAnchorX;

	private int NextToolTipAnchorY;

	private int NextToolTipMaximumWidth;

	/// <summary>
	/// The tooltip on screen. DrawGUI lays it out, and Render draws CurrentWrappedToolTipText, the
	/// text after word wrapping at the chosen width.
	/// </summary>
	private string CurrentToolTipText = string.Empty;

	private string CurrentWrappedToolTipText = string.Empty;

	private BitmapFontType CurrentToolTipFont = BitmapFontType.ZektonWhiteBoldForParagraphs;

	private float CurrentToolTipCharacterSize = 13f;

	private Color CurrentToolTipColor = ColorMath.White;

	private TooltipAnchoringType CurrentTooltipAnchoringType;

	private int CurrentToolTipAnchorX;

	private int CurrentToolTipAnchorY;

	private int CurrentToolTipMaximumWidth;

	private ZenmevelSize tooltipSize;

	/// <summary>
	/// The -1 values are only a starting point; each field is overwritten whenever DrawGUI lays out
	/// a tooltip.
	/// </summary>
	private Rect tooltipWindowBoxBounds = new Rect(-1f, -1f, -1f, -1f);

	private bool shouldDrawTooltip;

	/// <summary>
	/// Handshake between the two passes. DrawGUI sets shouldDrawTooltip and clears this flag when
	/// it lays out a tooltip, and Render sets the flag after drawing. The next DrawGUI clears
	/// shouldDrawTooltip only after that, so a tooltip lasts through extra GUI calls until Render
	/// draws it once. The initial true lets the first pass clear it.
	/// </summary>
	private bool haveActuallyDrawnTooltipSinceLastTimeItWasDecidedToDoSo = true;

	/// <summary>
	/// Remaining counts down in UpdateNonSim, and Render fades by remaining / total. For example,
	/// 0.75 s left of 3 s gives alpha 0.25.
	/// </summary>
	private float CentralScreenMessageRemainingSeconds;

	private float CentralScreenMessageTotalSeconds;

	private string CentralScreenMessage = string.Empty;

	/// <summary>
	/// Copied from ZenmevelMouseInput's current event at the start of every DrawGUI, before any
	/// floating control or window runs in that pass.
	/// </summary>
	public KeyCode InitialKeyCode = KeyCode.None;

	public EventType InitialEventType = EventType.Ignore;

	public char InitialCharacter = char.MinValue;

	/// <summary>
	/// Recomputed by DrawGUI on each pass outside cutscenes. During a cutscene it keeps the last
	/// window chosen.
	/// </summary>
	public AbstractZenmevelWindow WindowTakingKeyboardInput;

	public AbstractZenmevelControl ControlLastReceivingKeyboardConfirmPress;

	/// <summary>
	/// Holds at most one pending click. Every SetClickDelegateToBeCalled replaces it, and DrawGUI
	/// runs it after all windows and the tooltip, then clears it.
	/// </summary>
	private ZenmevelQueuedClickDelegate queuedClickDelegate;

	private static bool DISABLE_DROPDOWN_TOOLTIP_SNAPPING = true;

	/// <summary>
	/// Floating controls are laid out in screen space, so they get a zero scroll offset.
	/// </summary>
	private readonly Vector2 FloatingControlsScrollArea = new Vector2(0f, 0f);

	public MessageLogScale CurrentMessageLogScale = MessageLogScale.Disappears;

	/// <summary>
	/// The newest message is at index 0, and AddLocalMessage caps the length.
	/// </summary>
	public readonly List<TextLine> LocalMessages = new List<TextLine>();

	/// <summary>
	/// A single snapshot, not a stack. Each PushCurrentVisibleWindowSet replaces it, and
	/// PopAndShowLastPushedWindowSet empties it.
	/// </summary>
	private readonly List<AbstractZenmevelWindow> lastPushedWindowSet = new List<AbstractZenmevelWindow>();

	private ZenmevelGUIManager()
	{
	}

	public void EnsureSkinIsSet(GUISkin Skin)
	{
		// Checking GUI.skin as well as the cache catches a skin assigned elsewhere since the last
		// call. Otherwise the assignment is skipped.
		if (Skin != lastSkinSet || GUI.skin != Skin)
		{
			GUI.skin = Skin;
			lastSkinSet = Skin;
		}
	}

	/// <summary>
	/// Null is ignored. Showing only raises the window's flag; the next DrawGUI pass runs PreShow,
	/// Init and position clamping before rendering it.
	/// </summary>
	public void ShowWindow(AbstractZenmevelWindow Window)
	{
		if (!(Window == null))
		{
			// Windows marked unavailable in trial mode show the trial notice instead.
			if (Window.IsUnavailableInTrialMode && Game.Instance.IsTrialModeEffective)
			{
				GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("TrialNotAvailabledH"), Language.Current.GetValue("TrialNotAvailableB"));
				return;
			}
			Window.ShouldBeDrawnNextGUIFrame = true;
			if (!Window.IsPaletteStyleWindow)
			{
				// The menu that Escape in a game or an editor reopens; the title is none (it hides while a
				// game is under way), so after it each mode's own menu is reopened.
				LastShownWindow = Window == MainMenu.Instance ? null : Window;
			}
		}
	}

	/// <summary>
	/// Sets the flag directly, which skips ShowWindow's trial check and leaves LastShownWindow as
	/// it is. Window is dereferenced only when LastShownWindow is null.
	/// </summary>
	public void ShowLastShownWindowOrThis(AbstractZenmevelWindow Window)
	{
		if (LastShownWindow != null)
		{
			LastShownWindow.ShouldBeDrawnNextGUIFrame = true;
		}
		else
		{
			Window.ShouldBeDrawnNextGUIFrame = true;
		}
	}

	/// <summary>
	/// Records the windows open right now, in AllWindows order, so PopAndShowLastPushedWindowSet
	/// can reopen them later.
	/// </summary>
	public void PushCurrentVisibleWindowSet()
	{
		lastPushedWindowSet.Clear();
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[i];
			if (abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame)
			{
				lastPushedWindowSet.Add(abstractZenmevelWindow);
			}
		}
	}

	/// <summary>
	/// Reopens through ShowWindow, so the trial check applies and the last non-palette window in
	/// the set becomes LastShownWindow. Windows opened since the push stay open. A second call does
	/// nothing, because the set is cleared.
	/// </summary>
	public void PopAndShowLastPushedWindowSet()
	{
		for (int i = 0; i < lastPushedWindowSet.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = lastPushedWindowSet[i];
			ShowWindow(abstractZenmevelWindow);
		}
		lastPushedWindowSet.Clear();
	}

	public void HideAllWindows()
	{
		HideAllWindows(false);
	}

	/// <summary>
	/// Without the force flag, windows whose CanBeAutoClosed is false stay open. The expanded
	/// dropdown and active textbox are closed either way.
	/// </summary>
	public void HideAllWindows(bool ReallyForceCloseEverything)
	{
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[i];
			if (abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame && (abstractZenmevelWindow.CanBeAutoClosed || ReallyForceCloseEverything))
			{
				abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame = false;
			}
		}
		CloseExpandedDropdownAndActiveTextbox();
	}

	/// <summary>
	/// Unlike HideAllWindows, this leaves the expanded dropdown and active textbox alone.
	/// </summary>
	public void HideAnyVisibleInterruptWindows()
	{
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[i];
			if (abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame && abstractZenmevelWindow.IsInterruptWindow)
			{
				abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame = false;
			}
		}
	}

	public bool GetIsPopupBlockingOtherInput()
	{
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[i];
			if (abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame && abstractZenmevelWindow.IsPopupAndShouldPreventOtherInput)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Among open windows that allow keyboard navigation, the first one is held, and an interrupt
	/// window replaces a held normal one. While an interrupt window is held, later normal ones are
	/// skipped. When a later candidate is of the same kind as the held one, the held window is
	/// returned at once. For example, [A normal, B interrupt, C interrupt] yields B, and [A normal,
	/// B normal, C interrupt] yields A before C is reached.
	/// </summary>
	public AbstractZenmevelWindow GetWindowThatIsTakingKeyboardInput()
	{
		AbstractZenmevelWindow abstractZenmevelWindow = null;
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow2 = AllWindows[i];
			if (!abstractZenmevelWindow2.ShouldBeDrawnNextGUIFrame || !abstractZenmevelWindow2.AllowsKeyboardNavigation)
			{
				continue;
			}
			if (abstractZenmevelWindow == null || (!abstractZenmevelWindow.IsInterruptWindow && abstractZenmevelWindow2.IsInterruptWindow))
			{
				abstractZenmevelWindow = abstractZenmevelWindow2;
				continue;
			}
			if (abstractZenmevelWindow != null && abstractZenmevelWindow.IsInterruptWindow && !abstractZenmevelWindow2.IsInterruptWindow)
			{
				continue;
			}
			return abstractZenmevelWindow;
		}
		return abstractZenmevelWindow;
	}

	/// <summary>
	/// Uses the window chosen in the latest DrawGUI. A window without a navigation map is logged
	/// and reported as not having focus.
	/// </summary>
	public bool GetDoesThisControlHaveKeyboardFocus(AbstractZenmevelControl Control)
	{
		if (WindowTakingKeyboardInput == null)
		{
			return false;
		}
		WindowKeyNavigationMap keyboardNavigationMap = WindowTakingKeyboardInput.KeyboardNavigationMap;
		if (keyboardNavigationMap == null)
		{
			ZenmevelDebugging.ZenmevelDebugLog("Missing keyboard navigation map! " + WindowTakingKeyboardInput.GetType(), Verbosity.Displayed);
			return false;
		}
		return keyboardNavigationMap.GetCurrentControl() == Control;
	}

	/// <summary>
	/// Affects only this manager's drawing, input and hit-testing of floating controls; each
	/// control's IsVisible is left as it is.
	/// </summary>
	public void HideFloatingControls()
	{
		shouldShowFloatingControls = false;
	}

	public void ShowFloatingControls()
	{
		shouldShowFloatingControls = true;
	}

	/// <summary>
	/// Tooltip-style windows never count. Each false argument excludes the windows that have that
	/// property. DrawGUI passes (false, true, true) to ignore palette windows.
	/// </summary>
	public bool GetHasOpenWindow(bool IncludePaletteStyleWindows = true, bool IncludeWindowsThatAllowTitleScreenWindowOpeningButtons = true, bool IncludeWindwosThatAllowSettingsButton = true)
	{
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[i];
			if (abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame && !abstractZenmevelWindow.IsTooltipStyleWindow && (IncludePaletteStyleWindows || !abstractZenmevelWindow.IsPaletteStyleWindow) && (IncludeWindowsThatAllowTitleScreenWindowOpeningButtons || !abstractZenmevelWindow.AllowsTitleScreenWindowOpeningButtons) && (IncludeWindwosThatAllowSettingsButton || !abstractZenmevelWindow.AllowsSettingsButton))
			{
				return true;
			}
		}
		return false;
	}

	public bool GetHasOpenInterruptWindow()
	{
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[i];
			if (abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame && abstractZenmevelWindow.IsInterruptWindow)
			{
				return true;
			}
		}
		return false;
	}

	public bool GetHasOpenTextboxWindow()
	{
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[i];
			if (abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame && abstractZenmevelWindow.ContainsTextbox)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True if any open window holds either a textbox or a dropdown.
	/// </summary>
	public bool GetHasOpenTextboxOrDropdownWindow()
	{
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[i];
			if (abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame && (abstractZenmevelWindow.ContainsTextbox || abstractZenmevelWindow.ContainsDropdown))
			{
				return true;
			}
		}
		return false;
	}

	public bool GetHasOpenGameHUDSuppressingWindow()
	{
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[i];
			if (abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame && abstractZenmevelWindow.SuppressesGameHUD)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Every flag ends as it began. The off-then-on pair matters only through what the
	/// ShouldBeDrawnNextGUIFrame property does on each change.
	/// </summary>
	public void ReOpenOpenWindows()
	{
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[i];
			if (abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame)
			{
				abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame = false;
				abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame = true;
			}
		}
	}

	/// <summary>
	/// Checks, in order: windows that consume clicks, the expanded dropdown, visible floating
	/// controls (only while they are shown), then Game's per-frame blocking zones and mouse zones.
	/// Only a window match records itself in ZenmevelMouseInput.WindowIAmInside, and the first
	/// window in list order wins.
	/// </summary>
	public bool GetIsPointWithinAShownWindow(Vector2 Point)
	{
		if (!ShouldRenderAnyGUI)
		{
			return false;
		}
		if (Game.Instance.DisableGUI)
		{
			return false;
		}
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[i];
			if (abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame && abstractZenmevelWindow.ShouldConsumeMouseClicksWithinThemBeforeGameDoes)
			{
				Rect bounds = abstractZenmevelWindow.Bounds;
				// Grows the hit area by 30 px on every side. A window at (100, 100) sized 200×150
				// accepts points from (70, 70) to (330, 280).
				bounds.x -= 30f;
				bounds.y -= 30f;
				bounds.width += 60f;
				bounds.height += 60f;
				if (bounds.Contains(Point))
				{
					ZenmevelMouseInput.Instance.WindowIAmInside = abstractZenmevelWindow;
					return true;
				}
			}
		}
		// Counted even when no window contains the point, since the expanded list can reach past
		// its window.
		if (ExpandedDropdown != null && ExpandedDropdownWindowBounds.Contains(Point))
		{
			return true;
		}
		if (!shouldShowFloatingControls)
		{
			return false;
		}
		for (int j = 0; j < FloatingControls.Count; j++)
		{
			AbstractZenmevelControl abstractZenmevelControl = FloatingControls[j];
			if (abstractZenmevelControl.IsVisible && abstractZenmevelControl.childBounds.Contains(Point))
			{
				return true;
			}
		}
		// These zone lists cover only the current frame, so the answer can change from one frame
		// to the next.
		for (int k = 0; k < Game.Instance.MouseBlockingZones_ThisFrameOnly.Count; k++)
		{
			ZenmevelRawGUIActiveScreenZone zenmevelRawGUIActiveScreenZone = Game.Instance.MouseBlockingZones_ThisFrameOnly[k];
			if (zenmevelRawGUIActiveScreenZone.ScreenRectangle.ContainsPoint(Point))
			{
				return true;
			}
		}
		for (int l = 0; l < Game.Instance.MouseZones_ThisFrameOnly.Count; l++)
		{
			ZenmevelRawGUIActiveScreenZone zenmevelRawGUIActiveScreenZone2 = Game.Instance.MouseZones_ThisFrameOnly[l];
			if (zenmevelRawGUIActiveScreenZone2.ScreenRectangle.ContainsPoint(Point))
			{
				return true;
			}
		}
		return false;
	}

	public bool GetIsZenmevelPointWithinAShownWindow(ZenmevelPoint ZenmevelPoint)
	{
		return GetIsPointWithinAShownWindow(new Vector2(ZenmevelPoint.X, ZenmevelPoint.Y));
	}

	/// <summary>
	/// The time is stamped only when a dropdown was actually expanded; both fields are cleared
	/// regardless.
	/// </summary>
	public void CloseExpandedDropdownAndActiveTextbox()
	{
		if (ExpandedDropdown != null)
		{
			Instance.LastDropdownExpandedChangedTime = DateTime.Now;
		}
		ExpandedDropdown = null;
		ActiveTextbox = null;
	}

	/// <summary>
	/// Overloads that take no anchor pass (0, 0), which DrawGUI reads as "follow the mouse". Most
	/// pass a maximum width of 500. Because any positive maximum width fixes the wrap width, these
	/// overloads skip the automatic widening in DrawGUI.
	/// </summary>
	public void AddLineToNextTooltip(string Line, TooltipLinePriorityType PriorityType)
	{
		AddLineToNextTooltip(Line, BitmapFontType.ZektonWhiteBoldForParagraphs, DefaultTooltipCharacterSize, ColorMath.White, PriorityType, 0, 0, TooltipAnchoringType.None, 500);
	}

	public void AddLineToNextTooltip(string Line, TooltipLinePriorityType PriorityType, TooltipAnchoringType AnchorType)
	{
		AddLineToNextTooltip(Line, BitmapFontType.ZektonWhiteBoldForParagraphs, DefaultTooltipCharacterSize, ColorMath.White, PriorityType, 0, 0, AnchorType, 500);
	}

	/// <summary>
	/// A MaximumWidth of zero or less lets DrawGUI pick the wrap width and widen it for tall text.
	/// </summary>
	public void AddLineToNextTooltip(string Line, TooltipLinePriorityType PriorityType, int MaximumWidth)
	{
		AddLineToNextTooltip(Line, BitmapFontType.ZektonWhiteBoldForParagraphs, DefaultTooltipCharacterSize, ColorMath.White, PriorityType, 0, 0, TooltipAnchoringType.None, MaximumWidth);
	}

	public void AddLineToNextTooltip(string Line, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY)
	{
		AddLineToNextTooltip(Line, BitmapFontType.ZektonWhiteBoldForParagraphs, DefaultTooltipCharacterSize, ColorMath.White, PriorityType, AnchorX, AnchorY, TooltipAnchoringType.None, 500);
	}

	public void AddLineToNextTooltip(string Line, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY, TooltipAnchoringType AnchorType)
	{
		AddLineToNextTooltip(Line, BitmapFontType.ZektonWhiteBoldForParagraphs, DefaultTooltipCharacterSize, ColorMath.White, PriorityType, AnchorX, AnchorY, AnchorType, 500);
	}

	public void AddLineToNextTooltip(string Line, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY, TooltipAnchoringType AnchorType, int MaximumWidth)
	{
		AddLineToNextTooltip(Line, BitmapFontType.ZektonWhiteBoldForParagraphs, DefaultTooltipCharacterSize, ColorMath.White, PriorityType, AnchorX, AnchorY, AnchorType, MaximumWidth);
	}

	public void AddLineToNextTooltip(string Line, Color Color, TooltipLinePriorityType PriorityType)
	{
		AddLineToNextTooltip(Line, BitmapFontType.ZektonWhiteBoldForParagraphs, DefaultTooltipCharacterSize, Color, PriorityType, 0, 0, TooltipAnchoringType.None, 500);
	}

	public void AddLineToNextTooltip(string Line, BitmapFontType Font, float CharacterSize, TooltipLinePriorityType PriorityType)
	{
		AddLineToNextTooltip(Line, Font, CharacterSize, ColorMath.White, PriorityType, 0, 0, TooltipAnchoringType.None, 500);
	}

	public void AddLineToNextTooltip(string Line, BitmapFontType Font, float CharacterSize, TooltipLinePriorityType PriorityType, TooltipAnchoringType AnchoringType)
	{
		AddLineToNextTooltip(Line, Font, CharacterSize, ColorMath.White, PriorityType, 0, 0, AnchoringType, 500);
	}

	public void AddLineToNextTooltip(string Line, BitmapFontType Font, float CharacterSize, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY, TooltipAnchoringType AnchoringType, int MaximumWidth)
	{
		AddLineToNextTooltip(Line, Font, CharacterSize, ColorMath.White, PriorityType, AnchorX, AnchorY, AnchoringType, MaximumWidth);
	}

	/// <summary>
	/// Normal-priority lines: the first non-empty one in a pass wins, and later ones are dropped.
	/// None are accepted while an expanded dropdown rendered on the last pass. DropdownItem lines
	/// always append after a newline, and each one overwrites the font, color, anchor and width
	/// settings, so the last line's style applies. For example, Normal "Iron" then "Copper" keeps
	/// "Iron", while dropdown items "a" and "b" give "a\nb".
	/// </summary>
	private void AddLineToNextTooltip(string Line, BitmapFontType Font, float CharacterSize, Color Color, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY, TooltipAnchoringType AnchoringType, int MaximumWidth)
	{
		if (PriorityType != TooltipLinePriorityType.DropdownItem && NextToolTipText != null && NextToolTipText != string.Empty)
		{
			return;
		}
		if (PriorityType != TooltipLinePriorityType.DropdownItem && RenderedExpandedDropdownLastFrame)
		{
			return;
		}
		if (Line == string.Empty)
		{
			return;
		}
		NextToolTipFont = Font;
		NextToolTipCharacterSize = CharacterSize;
		NextToolTipColor = Color;
		NextTooltipAnchoringType = AnchoringType;
		NextToolTipAnchorX = AnchorX;
		NextToolTipAnchorY = AnchorY;
		NextToolTipMaximumWidth = MaximumWidth;
		if (NextToolTipText == null || NextToolTipText.Length == 0)
		{
			NextToolTipText = Line;
		}
		else
		{
			NextToolTipText = NextToolTipText + "\n" + Line;
		}
	}

	/// <summary>
	/// Only space, tab and newline count as blank, so a lone '\r' counts as content. An empty
	/// string returns false.
	/// </summary>
	private bool ContainsNonWhitespace(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			switch (text[i])
			{
			case '\n':
			case '\t':
			case ' ':
				continue;
			}
			return true;
		}
		return false;
	}

	public void ClearCentralScreenMessage()
	{
		CentralScreenMessageRemainingSeconds = 0f;
		CentralScreenMessageTotalSeconds = 0f;
		CentralScreenMessage = string.Empty;
	}

	public void DrawSpriteTextViaRenderer(Rect Bounds, string Text, BitmapFontType FontType, float CharacterSize, bool CenterHorizontally, bool CenterVertically, DrawLayer Layer)
	{
		DrawSpriteTextViaRenderer(Bounds, Text, FontType, CharacterSize, CenterHorizontally, CenterVertically, ColorMath.MenuTextColor, Layer);
	}

	/// <summary>
	/// Text is word-wrapped to the bounds' width before measuring and drawing; the caller's string
	/// is unchanged. Centering uses the wrapped size: x = 100, width 300 and text 120 wide gives x
	/// = 100 + 90 = 190. Text wider than the bounds gives a negative offset and starts left of
	/// Bounds.x.
	/// </summary>
	public void DrawSpriteTextViaRenderer(Rect Bounds, string Text, BitmapFontType FontType, float CharacterSize, bool CenterHorizontally, bool CenterVertically, Color Inner, DrawLayer Layer)
	{
		ZenmevelSize zenmevelSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref Text, Mathf.RoundToInt(Bounds.width), FontType, CharacterSize);
		int x;
		if (CenterHorizontally)
		{
			x = (int)Mathf.Round(Bounds.x + (Bounds.width - (float)zenmevelSize.Width) / 2f);
		}
		else
		{
			x = (int)Mathf.Round(Bounds.x);
		}
		int y;
		if (CenterVertically)
		{
			y = (int)Mathf.Round(Bounds.y + (Bounds.height - (float)zenmevelSize.Height) / 2f);
		}
		else
		{
			y = (int)Mathf.Round(Bounds.y);
		}
		// The wrapped copy of Text is drawn with 100 px added to the bounds' width.
		Game.Instance.renderer.DrawSpriteText(Text, x, y, Mathf.RoundToInt(Bounds.width) + 100, Mathf.RoundToInt(Bounds.height), CharacterSize, Inner, FontType, SpriteText.Alignment_Type.Left, DrawIn.ScreenUnits, Layer);
	}

	public void DrawSpriteTextNowrapViaRenderer(Rect Bounds, string Text, BitmapFontType FontType, float CharacterSize, bool CenterHorizontally, bool CenterVertically, DrawLayer Layer)
	{
		DrawSpriteTextNowrapViaRenderer(Bounds, Text, FontType, CharacterSize, CenterHorizontally, CenterVertically, ColorMath.MenuTextColor, Layer);
	}

	/// <summary>
	/// Measures the text unwrapped, so one long line can run past the bounds, and centering then
	/// shifts it left of Bounds.x.
	/// </summary>
	public void DrawSpriteTextNowrapViaRenderer(Rect Bounds, string Text, BitmapFontType FontType, float CharacterSize, bool CenterHorizontally, bool CenterVertically, Color Inner, DrawLayer Layer)
	{
		ZenmevelSize zenmevelSize = Game.Instance.renderer.MeasureSpriteText(Text, FontType, CharacterSize);
		int x;
		if (CenterHorizontally)
		{
			x = (int)Mathf.Round(Bounds.x + (Bounds.width - (float)zenmevelSize.Width) / 2f);
		}
		else
		{
			x = (int)Mathf.Round(Bounds.x);
		}
		int y;
		if (CenterVertically)
		{
			y = (int)Mathf.Round(Bounds.y + (Bounds.height - (float)zenmevelSize.Height) / 2f);
		}
		else
		{
			y = (int)Mathf.Round(Bounds.y);
		}
		Game.Instance.renderer.DrawSpriteText(Text, x, y, Mathf.RoundToInt(Bounds.width), Mathf.RoundToInt(Bounds.height), CharacterSize, Inner, FontType, SpriteText.Alignment_Type.Left, DrawIn.ScreenUnits, Layer);
	}

	public void DrawSpriteTextNowrapViaRenderer(int X, int Y, string Text, BitmapFontType FontType, float CharacterSize, bool CenterHorizontally, bool CenterVertically, DrawLayer Layer)
	{
		DrawSpriteTextNowrapViaRenderer(X, Y, Text, FontType, CharacterSize, CenterHorizontally, CenterVertically, ColorMath.MenuTextColor, Layer);
	}

	/// <summary>
	/// When centering, X and Y are the text's center, halved with integer division. A width of 75
	/// starts the text at X - 37. The 999999 bounds leave the draw call no practical limit.
	/// </summary>
	public void DrawSpriteTextNowrapViaRenderer(int X, int Y, string Text, BitmapFontType FontType, float CharacterSize, bool CenterHorizontally, bool CenterVertically, Color Inner, DrawLayer Layer)
	{
		ZenmevelSize zenmevelSize = Game.Instance.renderer.MeasureSpriteText(Text, FontType, CharacterSize);
		int x;
		if (CenterHorizontally)
		{
			x = X - zenmevelSize.Width / 2;
		}
		else
		{
			x = X;
		}
		int y;
		if (CenterVertically)
		{
			y = Y - zenmevelSize.Height / 2;
		}
		else
		{
			y = Y;
		}
		Game.Instance.renderer.DrawSpriteText(Text, x, y, 999999, 999999, CharacterSize, Inner, FontType, SpriteText.Alignment_Type.Left, DrawIn.ScreenUnits, Layer);
	}

	public ZenmevelSize MeasureSpriteTextViaRenderer(string Text, BitmapFontType FontType, float CharacterSize)
	{
		return Game.Instance.renderer.MeasureSpriteText(Text, FontType, CharacterSize);
	}

	/// <summary>
	/// The renderer takes MaxWidth before the font, the reverse of this method's parameter order.
	/// </summary>
	public ZenmevelSize MeasureAndWordWrapSpriteTextViaRenderer(ref string Text, BitmapFontType FontType, float CharacterSize, int MaxWidth)
	{
		return Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref Text, MaxWidth, FontType, CharacterSize);
	}

	/// <summary>
	/// The two early returns skip everything below, including ClearQueuedDelegates, so a click
	/// queued earlier stays pending while the GUI is off.
	/// </summary>
	public void DrawGUI()
	{
		if (!ShouldRenderAnyGUI)
		{
			return;
		}
		if (Game.Instance.DisableGUI)
		{
			return;
		}
		bool cutsceneOrNarrativeActive = Game.Instance.GetIsCutsceneOrNarrativeActive();
		// During a cutscene or narrative the textbox is kept, even if its window is hidden.
		if (!cutsceneOrNarrativeActive && ActiveTextbox != null && ActiveTextbox.LastDrawnInWindow != null && !ActiveTextbox.LastDrawnInWindow.ShouldBeDrawnNextGUIFrame)
		{
			ActiveTextbox = null;
		}
		InitialEventType = ZenmevelMouseInput.Instance.ExtendedUseEvent.type;
		InitialKeyCode = ZenmevelMouseInput.Instance.ExtendedUseEvent.keyCode;
		InitialCharacter = ZenmevelMouseInput.Instance.ExtendedUseEvent.character;
		if (!cutsceneOrNarrativeActive)
		{
			WindowTakingKeyboardInput = GetWindowThatIsTakingKeyboardInput();
		}
		// Clears the tooltip only after Render has drawn it since DrawGUI last laid one out.
		if (haveActuallyDrawnTooltipSinceLastTimeItWasDecidedToDoSo)
		{
			shouldDrawTooltip = false;
		}
		if (Game.IsLastOnGUICallBeforeActualRepaint) DelayedGUIText.RenderAll(); //raw text queued by the display pass, under the windows
		Vector3 mousePosition = ZenmevelMouseInput.Instance.ExtendedUseEvent.mousePosition;
		bool hasOpenInterruptWindow = GetHasOpenInterruptWindow();
		// Each visible floating control handles input before it renders, in list order. No
		// floating control runs while an interrupt window is open.
		if (shouldShowFloatingControls && !hasOpenInterruptWindow)
		{
			Rect bounds = new Rect(0f, 0f, Game.Instance.ActualWidth, Game.Instance.ActualHeight);
			for (int i = 0; i < FloatingControls.Count; i++)
			{
				AbstractZenmevelControl abstractZenmevelControl = FloatingControls[i];
				if (abstractZenmevelControl.IsVisible)
				{
					abstractZenmevelControl.OnInput(mousePosition);
					abstractZenmevelControl.Render(bounds, FloatingControlsScrollArea, mousePosition);
				}
				else if (abstractZenmevelControl is ZenmevelButton)
				{
					((ZenmevelButton)abstractZenmevelControl).IsMouseDown = false; //a press held while it was hidden would swallow the next one
				}
			}
		}
		// Runs once per repaint, on its last GUI call. The narrative window always gets this step,
		// and the others only outside cutscenes.
		if (Game.IsLastOnGUICallBeforeActualRepaint)
		{
			NarrativeWindow.Instance.PerformPreGUILogic();
			if (!cutsceneOrNarrativeActive)
			{
				LoadingWindow.Instance.PerformPreGUILogic();
				MessagesWindow.Instance.PerformPreGUILogic();
				ManagePlayersMenu.Instance.PerformPreGUILogic();
				HueShiftingWindow.Instance.PerformPreGUILogic();
				MainMenu.Instance.PerformPreGUILogic();
			}
		}
		for (int j = 0; j < AllWindows.Count; j++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[j];
			if (!abstractZenmevelWindow.ShowEvenDuringCutscene && cutsceneOrNarrativeActive)
			{
				continue;
			}
			// The reset reaches every window the cutscene state allows, shown or not, on the first
			// call of each GUI frame without an interrupt window.
			if (Game.IsFirstOnGUICallOfGUIFrame && !hasOpenInterruptWindow)
			{
				abstractZenmevelWindow.WasDrawnLastNonInterruptRepaint = false;
			}
			if (!abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame)
			{
				continue;
			}
			// PreShow runs on every pass while NeedsPreShow holds, and Init runs until
			// HasInitialized is set.
			if (abstractZenmevelWindow.NeedsPreShow)
			{
				abstractZenmevelWindow.PreShow();
			}
			if (!abstractZenmevelWindow.HasInitialized)
			{
				abstractZenmevelWindow.Init();
			}
			// Keeps the top-left corner on screen with at least 30 px to spare. On a 1920×1080
			// screen, x = 1900 becomes 1890 and y = -5 becomes 0.
			if (abstractZenmevelWindow.Bounds.y < 0f)
			{
				abstractZenmevelWindow.SetY(0);
			}
			else if (abstractZenmevelWindow.Bounds.y > (float)(Game.Instance.ActualHeight - 30))
			{
				abstractZenmevelWindow.SetY(Game.Instance.ActualHeight - 30);
			}
			if (abstractZenmevelWindow.Bounds.x < 0f)
			{
				abstractZenmevelWindow.SetX(0);
			}
			else if (abstractZenmevelWindow.Bounds.x > (float)(Game.Instance.ActualWidth - 30))
			{
				abstractZenmevelWindow.SetX(Game.Instance.ActualWidth - 30);
			}
			abstractZenmevelWindow.Render(mousePosition);
			// Each open window that renders may get the same key code. While an interrupt window
			// is open, only interrupt windows and those marked ShowsEvenWhenHasInterruptWindow get
			// it.
			if ((!hasOpenInterruptWindow || abstractZenmevelWindow.IsInterruptWindow || abstractZenmevelWindow.ShowsEvenWhenHasInterruptWindow) && ZenmevelMouseInput.Instance.ExtendedUseEvent.keyCode != KeyCode.None)
			{
				abstractZenmevelWindow.HandleKeyDown(ZenmevelMouseInput.Instance.ExtendedUseEvent.keyCode, ZenmevelMouseInput.Instance.ExtendedUseEvent.modifiers);
			}
		}
		if (!cutsceneOrNarrativeActive)
		{
			// Renders when no interrupt window is open or when the dropdown belongs to one. In the
			// second case LastDrawnInWindow must be non-null.
			bool shouldRenderExpandedDropdown = ExpandedDropdown != null && (!hasOpenInterruptWindow || ExpandedDropdown.LastDrawnInWindow.IsInterruptWindow);
			bool hasNextTooltip = NextToolTipText != null && ContainsNonWhitespace(NextToolTipText);
			if (shouldRenderExpandedDropdown)
			{
				RenderedExpandedDropdownLastFrame = true;
			}
			else
			{
				RenderedExpandedDropdownLastFrame = false;
			}
			// Whitespace-only text leaves the Current fields as they were, so the last tooltip
			// layout stays in place.
			if (hasNextTooltip)
			{
				CurrentToolTipText = NextToolTipText;
				CurrentToolTipFont = NextToolTipFont;
				CurrentToolTipCharacterSize = NextToolTipCharacterSize;
				CurrentToolTipColor = NextToolTipColor;
				CurrentTooltipAnchoringType = NextTooltipAnchoringType;
				CurrentToolTipAnchorX = NextToolTipAnchorX;
				CurrentToolTipAnchorY = NextToolTipAnchorY;
				CurrentToolTipMaximumWidth = NextToolTipMaximumWidth;
				// Created on demand, because the measuring below goes through the renderer.
				if (Game.Instance.renderer == null)
				{
					Game.Instance.renderer = new UnityRenderer();
				}
				// A tooltip is anchored only when AnchorX or AnchorY is non-zero. It extends left
				// of the anchor unless the anchoring type is Right.
				bool isAnchored = CurrentToolTipAnchorX != 0 || CurrentToolTipAnchorY != 0;
				bool extendsLeftOfAnchor = true;
				int availableWidth = -1;
				if (CurrentTooltipAnchoringType == TooltipAnchoringType.Right)
				{
					extendsLeftOfAnchor = false;
				}
				if (!isAnchored)
				{
					bool snapToDropdown = false;
					Rect dropdownBounds = ZenmevelRectangle.UnityRect_Empty;
					// Snapping takes place only when DISABLE_DROPDOWN_TOOLTIP_SNAPPING is false
					// and the mouse is over the expanded dropdown.
					if (ExpandedDropdown != null && ExpandedDropdownWindowBounds.Contains(mousePosition) && !DISABLE_DROPDOWN_TOOLTIP_SNAPPING)
					{
						snapToDropdown = true;
						dropdownBounds = ExpandedDropdownWindowBounds;
					}
					if (snapToDropdown)
					{
						isAnchored = true;
						// The tooltip goes on the roomier side of the dropdown, 5 px from it. A
						// dropdown spanning x 300–600 on a 1920-wide screen leaves 290 on the left
						// and 1310 on the right, so the anchor becomes 605, extending right.
						int spaceOnLeft = (int)dropdownBounds.x - 10;
						int spaceOnRight = Game.Instance.ActualWidth - 10 - (int)dropdownBounds.xMax;
						if (spaceOnRight > spaceOnLeft)
						{
							CurrentToolTipAnchorX = (int)dropdownBounds.xMax + 5;
							extendsLeftOfAnchor = false;
							availableWidth = spaceOnRight;
						}
						else
						{
							CurrentToolTipAnchorX = (int)dropdownBounds.x - 5;
							extendsLeftOfAnchor = true;
							availableWidth = spaceOnLeft;
						}
						CurrentToolTipAnchorY = (int)mousePosition.y;
					}
				}
				int wrapWidth;
				if (isAnchored)
				{
					// Anchored tooltips start at a 250 px wrap width and sit 30 px below the
					// anchor. Extending left starts 256 px left of the anchor (250 plus 6), and
					// the width is capped by the space found beside a dropdown.
					if (extendsLeftOfAnchor)
					{
						tooltipWindowBoxBounds.x = CurrentToolTipAnchorX - 250 - 6;
					}
					else
					{
						tooltipWindowBoxBounds.x = CurrentToolTipAnchorX;
					}
					tooltipWindowBoxBounds.y = CurrentToolTipAnchorY + 30;
					wrapWidth = 250;
					if (availableWidth >= 0 && wrapWidth > availableWidth)
					{
						wrapWidth = availableWidth;
					}
				}
				else
				{
					// A mouse-following tooltip starts 6 px left and 30 px below the cursor and
					// wraps to the remaining screen width minus 12, with 250 as the least. With
					// the mouse at x 1000 on a 1920 screen, the box x is 994 and the wrap width
					// 914.
					tooltipWindowBoxBounds.x = mousePosition.x - 6f;
					tooltipWindowBoxBounds.y = mousePosition.y + 30f;
					wrapWidth = Game.Instance.ActualWidth - Mathf.RoundToInt(tooltipWindowBoxBounds.x) - 6 - 6;
					if (wrapWidth < 250)
					{
						wrapWidth = 250;
					}
				}
				if (CurrentToolTipMaximumWidth > 0)
				{
					wrapWidth = CurrentToolTipMaximumWidth;
				}
				// Wrapping rewrites the string through ref, so every measurement starts again from
				// a fresh copy of the unwrapped text.
				CurrentWrappedToolTipText = CurrentToolTipText;
				tooltipSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref CurrentWrappedToolTipText, wrapWidth, CurrentToolTipFont, CurrentToolTipCharacterSize);
				// Text still taller than a threshold at a narrower width is rewrapped once at 500,
				// 400 or 300, whichever matches first, if a dropdown's free space allows. For
				// example, a 250 px wrap giving 620 px of height is redone at 500.
				if (CurrentToolTipMaximumWidth <= 0)
				{
					if (tooltipSize.Height > 500 && wrapWidth < 500 && (availableWidth < 0 || availableWidth >= 500))
					{
						wrapWidth = 500;
						CurrentWrappedToolTipText = CurrentToolTipText;
						tooltipSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref CurrentWrappedToolTipText, wrapWidth, CurrentToolTipFont, CurrentToolTipCharacterSize);
					}
					else if (tooltipSize.Height > 400 && wrapWidth < 400 && (availableWidth < 0 || availableWidth >= 400))
					{
						wrapWidth = 400;
						CurrentWrappedToolTipText = CurrentToolTipText;
						tooltipSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref CurrentWrappedToolTipText, wrapWidth, CurrentToolTipFont, CurrentToolTipCharacterSize);
					}
					else if (tooltipSize.Height > 300 && wrapWidth < 300 && (availableWidth < 0 || availableWidth >= 300))
					{
						wrapWidth = 300;
						CurrentWrappedToolTipText = CurrentToolTipText;
						tooltipSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref CurrentWrappedToolTipText, wrapWidth, CurrentToolTipFont, CurrentToolTipCharacterSize);
					}
				}
				// The box is sized exactly to the wrapped text, with no padding added here.
				tooltipWindowBoxBounds.width = tooltipSize.Width;
				tooltipWindowBoxBounds.height = tooltipSize.Height;
				if (isAnchored)
				{
					if (extendsLeftOfAnchor)
					{
						// Moves the box so its right edge sits on the anchor. Anchor 800 with
						// width 300 starts at 544, ends at 844, and is moved to x = 500.
						if (tooltipWindowBoxBounds.xMax > (float)CurrentToolTipAnchorX)
						{
							tooltipWindowBoxBounds.x = (float)CurrentToolTipAnchorX - tooltipWindowBoxBounds.width;
						}
					}
					if (CurrentTooltipAnchoringType == TooltipAnchoringType.Up)
					{
						tooltipWindowBoxBounds.y = CurrentToolTipAnchorY - 30 - tooltipWindowBoxBounds.height;
					}
				}
				else
				{
					// Keeps a 50 px margin at the right edge. A 400 px box at x 1600 on a 1920
					// screen moves to 1470.
					if (tooltipWindowBoxBounds.xMax + 50f > (float)Game.Instance.ActualWidth)
					{
						tooltipWindowBoxBounds.x = (float)(Game.Instance.ActualWidth - 50) - tooltipWindowBoxBounds.width;
					}
					if (CurrentTooltipAnchoringType == TooltipAnchoringType.Up)
					{
						// Moves the box from 30 px below the cursor to end exactly at the cursor's
						// y.
						tooltipWindowBoxBounds.y -= tooltipWindowBoxBounds.height + 30f;
					}
				}
				// Keeps 10 px below the box, then pins it to the top when it is taller than the
				// screen allows.
				if (tooltipWindowBoxBounds.yMax + 10f > (float)Game.Instance.ActualHeight)
				{
					tooltipWindowBoxBounds.y = (float)Game.Instance.ActualHeight - tooltipWindowBoxBounds.height - 10f;
				}
				if (tooltipWindowBoxBounds.y < 0f)
				{
					tooltipWindowBoxBounds.y = 0f;
				}
				// For anchoring type None, including anchored lines, the box must not end up level
				// with or above the cursor's lower edge. For example, a 200 px box under a mouse
				// at y 1000 on a 1080 screen is clamped to 870, then flips above the cursor to
				// 770.
				if (tooltipWindowBoxBounds.y < mousePosition.y + 30f && CurrentTooltipAnchoringType == TooltipAnchoringType.None)
				{
					float aboveCursorY = mousePosition.y - 30f - tooltipWindowBoxBounds.height;
					if (aboveCursorY > 0f)
					{
						tooltipWindowBoxBounds.y = aboveCursorY;
					}
					else
					{
						tooltipWindowBoxBounds.y = 0f;
					}
				}
				// Applied last, overriding all placement above. A 200 px box on a 1080 screen gets
				// y = 540 - 100 = 440, flush with the right edge.
				if (CurrentTooltipAnchoringType == TooltipAnchoringType.RightEdgeOfTheScreenCenteredVertically)
				{
					tooltipWindowBoxBounds.x = (float)Game.Instance.ActualWidth - tooltipWindowBoxBounds.width;
					tooltipWindowBoxBounds.y = (float)(Game.Instance.ActualHeight >> 1) - tooltipWindowBoxBounds.height / 2f;
				}
			}
			// Emptied on every pass outside cutscenes, so a control must add its line again on
			// each pass to keep its tooltip.
			NextToolTipText = string.Empty;
			if (hasNextTooltip)
			{
				shouldDrawTooltip = true;
				haveActuallyDrawnTooltipSinceLastTimeItWasDecidedToDoSo = false;
			}
			if (Game.IsLastOnGUICallBeforeActualRepaint)
			{
				DeltaTimeSinceLastRepaint = 0f;
			}
			// Runs after all windows have rendered and handled keys. During a cutscene this is
			// skipped, but the ClearQueuedDelegates below still runs, so a click queued in that
			// pass is dropped.
			if (queuedClickDelegate != null)
			{
				queuedClickDelegate.Execute();
			}
			// The metamap tooltip is used only when no non-palette window is open, the mouse is
			// outside GUI windows and the HUD is shown. The hovered node also has to be dockable,
			// or the simulation speed the player asked for has to be zero or less.
			bool hasBlockingWindow = Instance.GetHasOpenWindow(false, true, true) || ZenmevelMouseInput.Instance.InsideGUIWindow || !Game.Instance.ShowGameHUD;
			if (!hasBlockingWindow && Game.Instance.MetaMapNodeBeingHoveredOver != null && (World.Instance.SimulationSpeedRequestedByPlayer <= 0f || Game.Instance.MetaMapNodeBeingHoveredOver.TypeData.IsDockableNode))
			{
				Game.Instance.SetTooltipMode(SolarMapTooltipType.MetamapNode);
				Game.Instance.SolarMapNodeForTooltip = Game.Instance.MetaMapNodeBeingHoveredOver;
			}
		}
		ClearQueuedDelegates();
	}

	/// <summary>
	/// Windows hidden during cutscenes get no update then. Outside cutscenes the message counts
	/// down by World's game delta time and is cleared when it runs out.
	/// </summary>
	public void UpdateNonSim()
	{
		bool cutsceneOrNarrativeActive = Game.Instance.GetIsCutsceneOrNarrativeActive();
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[i];
			if (!abstractZenmevelWindow.ShowEvenDuringCutscene && cutsceneOrNarrativeActive)
			{
				continue;
			}
			abstractZenmevelWindow.UpdateNonSim();
		}
		if (cutsceneOrNarrativeActive || !(CentralScreenMessageRemainingSeconds > 0f))
		{
			return;
		}
		CentralScreenMessageRemainingSeconds -= World.Instance.GetGameDeltaTime(false);
		if (CentralScreenMessageRemainingSeconds <= 0f)
		{
			CentralScreenMessageRemainingSeconds = 0f;
			CentralScreenMessageTotalSeconds = 0f;
			CentralScreenMessage = string.Empty;
		}
	}

	public void Render(UnityRenderer R)
	{
		if (Game.Instance.DisableGUI)
		{
			return;
		}
		bool cutsceneOrNarrativeActive = Game.Instance.GetIsCutsceneOrNarrativeActive();
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[i];
			// The && order means SubclassAlwaysRunThisBeforeAnyRenderCall_MayDecideNotToRender
			// runs for every window the cutscene state allows, including hidden ones. Its false
			// result skips rendering.
			if ((abstractZenmevelWindow.ShowEvenDuringCutscene || !cutsceneOrNarrativeActive) && abstractZenmevelWindow.SubclassAlwaysRunThisBeforeAnyRenderCall_MayDecideNotToRender() && abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame)
			{
				abstractZenmevelWindow.Render(R);
			}
		}
		if (cutsceneOrNarrativeActive)
		{
			return;
		}
		// The message is centered horizontally at y = 100 in white, with a black band behind it,
		// both faded by the remaining fraction.
		if (CentralScreenMessageRemainingSeconds > 0f && CentralScreenMessageTotalSeconds > 0f)
		{
			float alpha = CentralScreenMessageRemainingSeconds / CentralScreenMessageTotalSeconds;
			string centralScreenMessage = CentralScreenMessage;
			ZenmevelSize zenmevelSize = Game.Instance.renderer.MeasureSpriteText(centralScreenMessage, BitmapFontType.UnispaceWhite, 32f);
			ZenmevelRectangle zenmevelRectangle = default(ZenmevelRectangle);
			zenmevelRectangle.X = (Game.Instance.ActualWidth >> 1) - (zenmevelSize.Width >> 1);
			zenmevelRectangle.Y = 100;
			zenmevelRectangle.Width = zenmevelSize.Width;
			zenmevelRectangle.Height = zenmevelSize.Height;
			ZenmevelRectangle zenmevelRectangle2 = default(ZenmevelRectangle);
			zenmevelRectangle2.X = -10;
			// The band runs 10 px past both screen edges, so Width = screen width + 20 (1940 on a
			// 1920 screen). It is 20 px taller than the text and centered on the text's CenterY.
			zenmevelRectangle2.Width = Game.Instance.ActualWidth - (zenmevelRectangle2.X << 1);
			zenmevelRectangle2.Height = zenmevelRectangle.Height + 20;
			zenmevelRectangle2.Y = zenmevelRectangle.CenterY - (zenmevelRectangle2.Height >> 1);
			Game.Instance.renderer.DrawLineHorizontal(zenmevelRectangle2.Left, zenmevelRectangle2.Right, zenmevelRectangle2.CenterY, ZenmevelLineType.Normal, zenmevelRectangle2.Height >> 1, ColorMath.FromAlphaAndColor(ColorMath.Black, alpha), DrawIn.ScreenUnits, DrawLayer.GUI_CentralScreenMessage);
			Game.Instance.renderer.DrawSpriteText(centralScreenMessage, zenmevelRectangle.X, zenmevelRectangle.Y, 32f, ColorMath.FromAlphaAndColor(ColorMath.White, alpha), BitmapFontType.UnispaceWhite, DrawIn.ScreenUnits, DrawLayer.GUI_CentralScreenMessage);
		}
		// The panel is drawn even for blank text, and the text only when it has visible
		// characters. Setting the flag lets the next DrawGUI drop the tooltip unless a line is
		// added again.
		if (shouldDrawTooltip)
		{
			R.Draw9PartSprite(Game.defPanelTextDarker, Mathf.RoundToInt(tooltipWindowBoxBounds.x), Mathf.RoundToInt(tooltipWindowBoxBounds.y), Mathf.RoundToInt(tooltipWindowBoxBounds.width), Mathf.RoundToInt(tooltipWindowBoxBounds.height), true, DrawIn.ScreenUnits, ColorMath.White, DrawLayer.GUI_TooltipWindows);
			if (CurrentToolTipText != null && CurrentToolTipText != string.Empty && ContainsNonWhitespace(CurrentToolTipText))
			{
				Game.Instance.renderer.DrawSpriteText(CurrentWrappedToolTipText, Mathf.RoundToInt(tooltipWindowBoxBounds.x), Mathf.RoundToInt(tooltipWindowBoxBounds.y), CurrentToolTipCharacterSize, CurrentToolTipColor, CurrentToolTipFont, DrawIn.ScreenUnits, DrawLayer.GUI_TooltipWindows);
			}
			haveActuallyDrawnTooltipSinceLastTimeItWasDecidedToDoSo = true;
		}
	}

	/// <summary>
	/// Every window is hidden here, including those DrawGUI would not auto-close, after each has
	/// reset itself.
	/// </summary>
	public void ReinitializeForNewGame()
	{
		LocalMessages.Clear();
		for (int i = 0; i < AllWindows.Count; i++)
		{
			AbstractZenmevelWindow abstractZenmevelWindow = AllWindows[i];
			abstractZenmevelWindow.ReinitializeForNewGame();
			abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame = false;
		}
		CloseExpandedDropdownAndActiveTextbox();
	}

	public bool HasNewMessage
	{
		get
		{
			for (int i = 0; i < LocalMessages.Count; i++)
			{
				TextLine textLine = LocalMessages[i];
				if (textLine.IsNew)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Trims from the end while more than 200 are held, then inserts at the front, so the log holds
	/// at most 201. With 201 held, one is removed and the new one makes 201 again.
	/// </summary>
	public void AddLocalMessage(TextLine MessageTextLine)
	{
		MessageTextLine.IsNew = true;
		while (LocalMessages.Count > 200)
		{
			LocalMessages.RemoveAt(LocalMessages.Count - 1);
		}
		LocalMessages.Insert(0, MessageTextLine);
	}

	/// <summary>
	/// A message for the local log; with suppressIfLoading it is dropped while the game waits for
	/// its assets to load.
	/// </summary>
	public void AddMessage(string Message, bool suppressIfLoading)
	{
		if (suppressIfLoading && Game.Instance.WaitUntilAllAssetsAreLoadedBeforeTryingToDraw)
		{
			return;
		}
		AddLocalMessage(Message, ColorMath.White);
	}

	/// <summary>
	/// Normal priority, default white font, following the mouse, with a fixed 500 px wrap width.
	/// </summary>
	public void AddToolTipLine(string Line)
	{
		AddLineToNextTooltip(Line, TooltipLinePriorityType.Normal);
	}

	/// <summary>
	/// IsDropdownItem gives the line dropdown-item priority; AnchorUp anchors the tooltip above.
	/// </summary>
	public void AddToolTipLine(string Line, bool IsDropdownItem, bool AnchorUp)
	{
		AddLineToNextTooltip(Line, IsDropdownItem ? TooltipLinePriorityType.DropdownItem : TooltipLinePriorityType.Normal, AnchorUp ? TooltipAnchoringType.Up : TooltipAnchoringType.None);
	}

	/// <summary>
	/// Pool of GUIContent for item delegates: take one with GetNextFreeGUIContent, hand it back
	/// with ReleaseGUIContent once drawn. BlankContent is shared and never pooled.
	/// </summary>
	private readonly Stack<GUIContent> freeGUIContents = new Stack<GUIContent>();
	public static readonly GUIContent BlankContent = new GUIContent();

	public GUIContent GetNextFreeGUIContent(string Text)
	{
		// A reused instance keeps its old text, image and tooltip, so all three are reset before
		// it is handed out.
		GUIContent content = freeGUIContents.Count > 0 ? freeGUIContents.Pop() : new GUIContent();
		content.text = Text;
		content.image = null;
		content.tooltip = string.Empty;
		return content;
	}

	public GUIContent GetNextFreeGUIContent(Texture Image)
	{
		GUIContent content = GetNextFreeGUIContent(string.Empty);
		content.image = Image;
		return content;
	}

	public void ReleaseGUIContent(GUIContent Content)
	{
		// The Contains check keeps a double release from putting one instance in the pool twice,
		// which would let two callers share it.
		if (Content != null && Content != BlankContent && !freeGUIContents.Contains(Content))
		{
			freeGUIContents.Push(Content);
		}
	}

	/// <summary>
	/// GUI-font text within Bounds (GUI pass only), outlined by BorderOffset.
	/// </summary>
	public void DrawTextViaRenderer(Rect Bounds, string Text, FontType FontType, bool CenterHorizontally, bool CenterVertically, bool IncludeCorners)
	{
		DrawTextViaRenderer(Bounds, Text, FontType, CenterHorizontally, CenterVertically, IncludeCorners, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 1);
	}

	/// <summary>
	/// Text starts BorderOffset px inside the bounds, and centering adds half the leftover space.
	/// Width 200, text 120 and offset 1 gives x = Bounds.x + 1 + 40.
	/// </summary>
	public void DrawTextViaRenderer(Rect Bounds, string Text, FontType FontType, bool CenterHorizontally, bool CenterVertically, bool IncludeCorners, Color Inner, Color Outer, int BorderOffset)
	{
		ZenmevelSize size = Game.Instance.renderer.MeasureGUIText(Text, Mathf.RoundToInt(Bounds.width), FontType, BorderOffset);
		float x = Bounds.x + BorderOffset, y = Bounds.y + BorderOffset;
		if (CenterHorizontally)
			x += (Bounds.width - size.Width) / 2f;
		if (CenterVertically)
			y += (Bounds.height - size.Height) / 2f;
		Game.Instance.renderer.DrawGUITextBorderedOffset(Text, Mathf.RoundToInt(x), Mathf.RoundToInt(y), Mathf.RoundToInt(Bounds.width), Mathf.RoundToInt(Bounds.height), Inner, Outer, FontType, IncludeCorners, BorderOffset);
	}

	public ZenmevelSize MeasureTextViaRenderer(string Text, FontType FontType)
	{
		// A border offset of 1 matches the default that DrawTextViaRenderer passes.
		return Game.Instance.renderer.MeasureGUIText(Text, FontType, 1);
	}

	public ZenmevelSize MeasureTextViaRenderer(string Text, FontType FontType, int MaxWidth)
	{
		return Game.Instance.renderer.MeasureGUIText(Text, MaxWidth, FontType, 1);
	}

	/// <summary>
	/// IDs of the GUI windows the tooltip and an expanded dropdown are drawn in; -1 while no
	/// dropdown is expanded.
	/// </summary>
	public const int TOOLTIP_WINDOW_ID = 1000000;
	public int TooltipWindowID { get { return TOOLTIP_WINDOW_ID; } }
	public int ExpandedDropdownWindowID { get { return ExpandedDropdown == null ? -1 : TOOLTIP_WINDOW_ID + 1; } }

	/// <summary>
	/// Unlike CloseExpandedDropdownAndActiveTextbox, this leaves ActiveTextbox as it is.
	/// </summary>
	public void CloseExpandedDropdown()
	{
		if (ExpandedDropdown != null)
		{
			LastDropdownExpandedChangedTime = DateTime.Now;
		}
		ExpandedDropdown = null;
	}

	public void AddLocalMessage(string MessageText, Color TextColor)
	{
		if (MessageText == string.Empty || MessageText == null)
		{
			return;
		}
		// The text is prefixed with the current time in the [#999999] tag and then [#ffffff], in a
		// 14-size paragraph font. The given color goes to the TextLine as its own argument.
		TextLine messageTextLine = new TextLine("[#999999]" + Configuration.ToTimeWithSecondsString(DateTime.Now) + ":[#ffffff] " + MessageText, BitmapFontType.ZektonWhiteBoldForParagraphs, 14f, TextColor);
		AddLocalMessage(messageTextLine);
	}

	public void SetClickDelegateToBeCalled(ZenmevelButtonClickDelegate Delegate, bool WasRightClick)
	{
		// Only the last click queued before DrawGUI reaches its end actually runs.
		ClearQueuedDelegates();
		queuedClickDelegate = new ZenmevelQueuedButtonClickDelegate(Delegate, WasRightClick);
	}

	public void SetClickDelegateToBeCalled<T>(ZenmevelButtonSetItemClicked<T> Delegate, T Item, bool IsDoubleClick, bool IsRightClick)
	{
		ClearQueuedDelegates();
		queuedClickDelegate = new ZenmevelQueuedButtonSetItemClickDelegate<T>(Delegate, Item, IsDoubleClick, IsRightClick);
	}

	public void SetClickDelegateToBeCalled<T>(ZenmevelSingleSelectSelectionChangedDelegate<T> Delegate, T Item)
	{
		ClearQueuedDelegates();
		queuedClickDelegate = new ZenmevelQueuedSingleSelectItemClickDelegate<T>(Delegate, Item);
	}

	private void ClearQueuedDelegates()
	{
		queuedClickDelegate = null;
	}

	public void StartCentralScreenMessage(string Message, float SecondsToShow)
	{
		CentralScreenMessage = Message;
		// Replaces any running message and restarts its fade. A value of zero or less means
		// neither Render nor UpdateNonSim acts on it.
		CentralScreenMessageTotalSeconds = (CentralScreenMessageRemainingSeconds = SecondsToShow);
	}

	public bool GetShouldBlockInteractionWithGame()
	{
		// Only the confirm popup and the general popup block interaction.
		if (ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return true;
		}
		if (Popup.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return true;
		}
		return false;
	}

	public bool GetIsSimSuppressingWindowShowing()
	{
		// The blocking popups, the listed settings, save, load, bindings and achievement windows,
		// or a running cutscene or narrative each suppress the simulation.
		if (GetShouldBlockInteractionWithGame())
		{
			return true;
		}
		if (SaveGameWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return true;
		}
		if (SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return true;
		}
		if (InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return true;
		}
		if (EditInputBindingWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return true;
		}
		if (AchievementsWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return true;
		}
		if (LoadGameMenu.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return true;
		}
		if (Game.Instance.GetIsCutsceneOrNarrativeActive())
		{
			return true;
		}
		return false;
	}
}
