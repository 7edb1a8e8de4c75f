/*
 * Drives each frame's drawing and the floating on-screen controls for the game through one shared
 * GameDisplay object. FixedTimingUpdates advances counters and oscillators by one step per call,
 * and it ticks the title menu, the scene, the theme, the flash timers and the adventure map
 * scrolling. UpdateDisplay first works out the centered effective area inside the actual window.
 * It then has the shared renderer draw one of three things: the intro while loading, the adventure
 * map, or the theme with the lined-up game boards and their cursors and item palettes. UpdateGUI
 * runs after it and reads the board positions, scale and HasRendered flags that UpdateDisplay
 * wrote. It lays out the HUD text, creates each button the first time it is needed, and then
 * toggles and places those buttons on every later call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Resources;
using UnityEngine;

/// <summary>
/// All drawing and layout state lives on this object and in a few static oscillators, so anything
/// that reads the effective area, the board layout or the renderer's scale state depends on these
/// methods having run in this frame.
/// </summary>
public class GameDisplay
{
    /// <summary>
    /// Rotation in degrees, raised by 1 per fixed tick and reset to 0 once it goes past 360. The
    /// ready cursor is drawn rotated by this angle.
    /// </summary>
    public static float CircleRotation = 0f;
    /// <summary>
    /// Swings between 0.5 and 0.9 in steps of 0.03 per fixed tick. It starts at 1 with the
    /// increasing flag set, so the first tick gives 1.03, which is clamped to 0.9, and the value
    /// then heads down.
    /// </summary>
    public static float CursorReadyScale = 1f;
    public static bool IsCursorReadyScaleIncreasing = true;
    /// <summary>
    /// Triangle wave between 0 and 1 in steps of 0.03 per fixed tick. From 0 it reaches the clamp
    /// at 1 after 34 ticks (34 x 0.03 = 1.02), then turns back down.
    /// </summary>
    public static float UndulatingZeroToOne = 0f;
    public static bool IsUndulatingZeroToOneIncreasing = true;

    /// <summary>
    /// Created eagerly. Methods refer to Instance.EffectiveWidth and similar fields, which match
    /// this object's own fields only when they are called on Instance.
    /// </summary>
    public static GameDisplay Instance = new GameDisplay();

    /// <summary>
    /// Indexes into MainCameraLogic.Instance.CurrentSkin.customStyles. The menu buttons below use
    /// STYLE_FREESTANDING_SMALL_BUTTON.
    /// </summary>
    public const int STYLE_SINGLE_SELECT_DROPDOWN = 0;
    public const int STYLE_CUSTOM_BUTTON = 1;
    public const int STYLE_FREESTANDING_LARGE_BUTTON = 2;
    public const int STYLE_FREESTANDING_SMALL_BUTTON = 3;
    public const int STYLE_PANEL_TRANS = 4;
    public const int STYLE_PANEL_YELLOW = 5;
    public const int STYLE_PANEL_TEXT = 6;
    public const int STYLE_PANEL_DARKNESS = 7;
    public const int STYLE_BUTTON_HIGHLIGHTED = 8;

    /// <summary>
    /// Set to 10. It is the per-tick scroll distance of the adventure map, and the same value
    /// serves as a margin in several places: the HUD right edge, the cutscene and stats buttons,
    /// the gap between local messages, the debug text inset and the space after the game-over line.
    /// Changing it moves all of these.
    /// </summary>
    private const int AdventureMapMoveStep = 10;

    /// <summary>
    /// Six background tiles plus a character image for the intro screen. DrawIntroScreen draws
    /// nothing unless all seven are non-null and have textures.
    /// </summary>
    public GameImage IntroUpperLeft = null;
    public GameImage IntroUpperCenter = null;
    public GameImage IntroUpperRight = null;
    public GameImage IntroLowerLeft = null;
    public GameImage IntroLowerCenter = null;
    public GameImage IntroLowerRight = null;
    public GameImage IntroCharacter = null;
    public GameImage ZenmevelLogo;
    public GameImage VendorLogo;
    /// <summary>
    /// The loading bar is drawn only when all four of these images exist and have textures.
    /// </summary>
    public GameImage ProgressBarBorder;
    public GameImage ProgressBarLight;
    public GameImage ProgressBarDark;
    public GameImage ProgressBarFace;

    /// <summary>
    /// DrawDebugText always starts from this string and appends diagnostics to it when
    /// DebugOutputOn is set.
    /// </summary>
    public string DebugText = "";
    public string NextDebugText = "";
    public bool DebugOutputOn = false;

    public float SidebarOffset = 0f;

    public int AlphaOffset = 0;

    /// <summary>
    /// Raised by Configuration.StreamRotation on every UpdateDisplay and set back to 0 once it
    /// exceeds Mat.TwoPID.
    /// </summary>
    public float PaletteRotation = 0f;

    /// <summary>
    /// These button fields start null. UpdateGUI creates each one the first time it runs and adds
    /// it to ZenmevelGUIManager.Instance.FloatingControls. After that, each call only changes its
    /// text, image, visibility and position.
    /// </summary>
    public ZenmevelCustomButton btnFullScreen = null;
    public GameImage imgFullScreenOff = null;
    public GameImage imgFullScreenOn = null;
    public GameImageAnimator imgCursorReady = null;
    public GameImage imgCursorArrow = null;
    public GameImageAnimator imgSecondaryCursor = null;
    public GameImageAnimator ImgPlushy = null;
    public ZenmevelButton btnBackToTour = null;
    public ZenmevelButton btnRestart = null;
    public ZenmevelButton btnToggleTest = null;
    public ZenmevelButton btnNextLevel = null;
    public ZenmevelButton btnMainMenu = null;
    public ZenmevelButton btnViewCompletionStats = null;
    public ZenmevelButton btnCutsceneIndex = null;
    public ZenmevelButton btnAdventureStats = null;
    public ZenmevelButton btnInGameHelp = null;
    public ZenmevelButton btnQuit = null;
    public ZenmevelButton btnEditors = null;
    public ZenmevelButton btnSettings = null;
    public ZenmevelButton btnLicenseKey = null;
    public ZenmevelButton btnCredits = null;
    public ZenmevelButton btnWhatsNew = null;
    public ZenmevelButton btnNumberOfPlayers = null;
    public ZenmevelButton btnStats = null;
    public ZenmevelButton btnUpdates = null;
    public ZenmevelButton btnMultiplayer = null;
    public ZenmevelButton btnSkipCutscene = null;

    /// <summary>
    /// Main-menu buttons in the order they were created. UpdateGUI lays the visible ones out left
    /// to right and starts a new row above when a row reaches the version text.
    /// </summary>
    public List<ZenmevelButton> bottomButtons = new List<ZenmevelButton>();
    /// <summary>
    /// Y of the lowest bottom-button row, recomputed in each UpdateGUI. The multiplayer and updates
    /// buttons are stacked above it by lowering this value further.
    /// </summary>
    public int bottomButtonMinY = 10000;

    /// <summary>
    /// Per-board buttons. Each array holds two entries, and index i is tied to
    /// Game.Instance.GameBoards[i].
    /// </summary>
    public ZenmevelCustomButton[] btnFastForwards = null;
    public ZenmevelCustomButton[] btnUltraFastForwards = null;
    public ZenmevelCustomButton[] btnRevives = null;
    public ZenmevelCustomButton[] btnClaimVictoryArray = null;
    public ZenmevelCustomButton[] btnAdmitDefeatArray = null;
    /// <summary>
    /// One button per GameStyle enum value. Button i shows the style at position i in the current
    /// board's GameStyles list, not enum value i.
    /// </summary>
    public List<ZenmevelCustomButton> btnGameStyles = null;

    public GameImage imgFastForwardOff = null;
    public GameImage imgFastForwardOn = null;
    public GameImage imgUltraFastForwardOff = null;
    public GameImage imgUltraFastForwardOn = null;
    public GameImage imgReviveOff = null;
    public GameImage imgReviveOn = null;
    public GameImage imgClaimVictoryOff = null;
    public GameImage imgAdmitDefeatOff = null;

    public GameImage imgButtonItem = null;
    public GameImage imgButtonLarge = null;
    public GameImage imgButtonSmall = null;
    public GameImage imgWind = null;
    /// <summary>
    /// Horizontal UV offset used when drawing the wind overlay.
    /// </summary>
    public int imgWindUVX = 0;
    /// <summary>
    /// Three triangle-wave oscillators. Each Internal value steps between its bounds, and the
    /// public offset is that value divided by 5 with integer division.
    /// </summary>
    public int CloseColumn0OffsetInternal = 0;
    public int CloseColumn1OffsetInternal = 0;
    public int CloseColumn2OffsetInternal = 0;
    public int CloseColumn0Offset = 0;
    public int CloseColumn1Offset = 0;
    public int CloseColumn2Offset = 0;
    public bool IsCloseColumn0OffsetUp = false;
    public bool IsCloseColumn1OffsetUp = false;
    public bool IsCloseColumn2OffsetUp = false;

    /// <summary>
    /// Updated on every fixed tick and dropped once its ShakeCount reaches zero or below.
    /// </summary>
    public Shaker CurrentBackgroundShaker = null;
    /// <summary>
    /// Toggled by the counter pairs below: the on phase lasts until the On counter reports ready,
    /// and the off phase until the Off counter does. The HUD time lines are hidden while IsFlashing
    /// is false, so low-time text blinks with this flag.
    /// </summary>
    public bool IsFlashing = false;
    private Counter flashCounterOn = new Counter(40);
    private Counter flashCounterOff = new Counter(15);
    public bool IsFlashingFast = false;
    private Counter flashCounterFastOn = new Counter(15);
    private Counter flashCounterFastOff = new Counter(15);

    /// <summary>
    /// Scroll offset for the progress bar texture. It rises by 2 per fixed tick, and 128 is
    /// subtracted once it passes 128, so after the first tick it runs from 2 to 128.
    /// </summary>
    public int ProgressBarXOff = 0;
    /// <summary>
    /// DrawTitleScreen lowers this by 0.05 per call while it is above zero, so the intro fades over
    /// the menu in about 20 title frames.
    /// </summary>
    public float IntroInitialFade = 1f; //start at 1, and fade down to zero

    /// <summary>
    /// Shared by every draw call in this class and reset at the start of UpdateDisplay. Its
    /// UseRenderScale, RenderScale, BaseX and BaseY are set per board inside the board loops, and
    /// UseRenderScale is set back to false after each board.
    /// </summary>
    public UnityRenderer renderer = new UnityRenderer();
    /// <summary>
    /// Horizontal scroll of the adventure map in pixels. It is clamped at 0 when scrolling left and
    /// at the fog end minus the effective width when scrolling right.
    /// </summary>
    public int CurrentAdventureMapOffset = 0;
    /// <summary>
    /// UpdateGUI hides every per-board button whenever the last UpdateDisplay was not a full visual
    /// update.
    /// </summary>
    public bool LastWasFullVisualUpdate = false;
    /// <summary>
    /// Effective values describe the centered play area inside the window. Actual values are the
    /// window size, which is set outside this class. UpdateDisplay caps the effective area at
    /// 1280x768, or fixes it at 800x600 while a scene runs.
    /// </summary>
    public int EffectiveTop = 0;
    public int EffectiveLeft = 0;
    public int EffectiveWidth = 1280;
    public int EffectiveHeight = 768;
    public int ActualWidth = 1280;
    public int ActualHeight = 768;

    /// <summary>
    /// Last size applied by SetOrthographicPerfect. Both start at 0, so the first call with a real
    /// window size always reconfigures the camera.
    /// </summary>
    private int LastWidth = 0;
    private int LastHeight = 0;

    /// <summary>
    /// Every oscillator moves by a fixed amount per call rather than per elapsed time, so animation
    /// speed depends on how often the caller invokes this. The same call also ticks the title menu,
    /// the shaker, the scene, the theme, the flash timers and the map scroll.
    /// </summary>
    public void FixedTimingUpdates()
    { //this is called whenever UpdateDisplay is called, but the number of times it is called per second is fixed
        #region Close Column offsets
        // Column 0 moves by 4 toward a bound of 15. Starting at 0 and going down, it runs 0, -4,
        // -8, -12, -16 (since -12 is still above -15), then flips. Going up it reaches 16 before
        // flipping again, so it covers -16 to 16.
        if ( IsCloseColumn0OffsetUp )
        {
            if ( CloseColumn0OffsetInternal < 15 )
                CloseColumn0OffsetInternal += 4;
            else
                IsCloseColumn0OffsetUp = false;
        }
        else
        {
            if ( CloseColumn0OffsetInternal > -15 )
                CloseColumn0OffsetInternal -= 4;
            else
                IsCloseColumn0OffsetUp = true;
        }
        // Integer division truncates toward zero, so the public offset runs from -3 to 3. Values
        // -4 through 4 all give 0, which gives a brief pause near the middle of each swing.
        CloseColumn0Offset = CloseColumn0OffsetInternal / 5;

        // Column 1 steps by 3 against bounds of 10. It overshoots to -12 and 12 before flipping,
        // so the public offset divided by 5 runs from -2 to 2.
        if ( IsCloseColumn1OffsetUp )
        {
            if ( CloseColumn1OffsetInternal < 10 )
                CloseColumn1OffsetInternal += 3;
            else
                IsCloseColumn1OffsetUp = false;
        }
        else
        {
            if ( CloseColumn1OffsetInternal > -10 )
                CloseColumn1OffsetInternal -= 3;
            else
                IsCloseColumn1OffsetUp = true;
        }
        CloseColumn1Offset = CloseColumn1OffsetInternal / 5;

        // Column 2 steps by 1 and flips at exactly -10 and 10, so it is the slowest of the three.
        // Its public offset also runs from -2 to 2.
        if ( IsCloseColumn2OffsetUp )
        {
            if ( CloseColumn2OffsetInternal < 10 )
                CloseColumn2OffsetInternal += 1;
            else
                IsCloseColumn2OffsetUp = false;
        }
        else
        {
            if ( CloseColumn2OffsetInternal > -10 )
                CloseColumn2OffsetInternal -= 1;
            else
                IsCloseColumn2OffsetUp = true;
        }
        CloseColumn2Offset = CloseColumn2OffsetInternal / 5;
        #endregion

        #region Sidebar styles
        // A value of 360 is kept, and the next tick gives 361, which resets to 0. The angle
        // therefore covers 0 to 360.
        CircleRotation += 1;
        if ( CircleRotation > 360f )
            CircleRotation = 0f;

        // Each step is clamped to the bound before the direction flips, so floating-point drift
        // cannot push the scale outside 0.5 to 0.9.
        if ( IsCursorReadyScaleIncreasing )
        {
            CursorReadyScale += 0.03f;
            if ( CursorReadyScale >= 0.9f )
            {
                CursorReadyScale = 0.9f;
                IsCursorReadyScaleIncreasing = false;
            }
        }
        else
        {
            CursorReadyScale -= 0.03f;
            if ( CursorReadyScale <= 0.5f )
            {
                CursorReadyScale = 0.5f;
                IsCursorReadyScaleIncreasing = true;
            }
        }

        // Clamped at exactly 0 and 1 before flipping, so readers can rely on the value staying
        // inside that range.
        if ( IsUndulatingZeroToOneIncreasing )
        {
            UndulatingZeroToOne += 0.03f;
            if ( UndulatingZeroToOne >= 1f )
            {
                UndulatingZeroToOne = 1f;
                IsUndulatingZeroToOneIncreasing = false;
            }
        }
        else
        {
            UndulatingZeroToOne -= 0.03f;
            if ( UndulatingZeroToOne <= 0f )
            {
                UndulatingZeroToOne = 0f;
                IsUndulatingZeroToOneIncreasing = true;
            }
        }
        #endregion

        // The title menu animates only while the menu is showing.
        if ( GameTheme.TitleMenu != null && Game.Instance.IsMenuShowing )
            GameTheme.TitleMenu.Update();

        // A while loop rather than a single subtraction, so the offset would still come back into
        // range even if a larger step were added.
        ProgressBarXOff += 2;
        while ( ProgressBarXOff > 128 )
            ProgressBarXOff -= 128;

        // The shaker is cleared here once spent, so whatever reads CurrentBackgroundShaker sees
        // null after the last shake.
        if ( CurrentBackgroundShaker != null )
        {
            CurrentBackgroundShaker.Update();
            if ( CurrentBackgroundShaker.ShakeCount <= 0 )
                CurrentBackgroundShaker = null;
        }

        // Scene fixed-timing work runs at the same rate as the oscillators above.
        if ( Game.Instance.CurrentScene != null )
        {
            Game.Instance.CurrentScene.DoFixedTimingUpdates();
        }

        // Theme weather is advanced only when the theme has a weather type other than None.
        if ( Game.Instance.CurrentTheme != null )
        {
            Game.Instance.CurrentTheme.Update();
            if ( Game.Instance.CurrentTheme.Weather != SceneWeatherType.None )
                Game.Instance.CurrentTheme.UpdateWeather();
        }


        #region Flashing
        // Only one of the two counters is polled on each tick, depending on the current phase, so
        // each phase lasts as long as its own counter takes to become ready.
        if ( IsFlashing )
        {
            if ( flashCounterOn.IsReady() )
                IsFlashing = false;
        }
        else
        {
            if ( flashCounterOff.IsReady() )
                IsFlashing = true;
        }

        if ( IsFlashingFast )
        {
            if ( flashCounterFastOn.IsReady() )
                IsFlashingFast = false;
        }
        else
        {
            if ( flashCounterFastOff.IsReady() )
                IsFlashingFast = true;
        }
        #endregion

        #region Adventure Map Border Scrolling
        // The map scrolls only when an adventure is loaded, no menu is showing and no scene is
        // playing. This matches the condition under which UpdateDisplay draws the adventure map.
        if ( Game.Instance.CurrentAdventure != null && !Game.Instance.IsMenuShowing && 
            Game.Instance.CurrentScene == null)
        {
            // In Adventure mode the map scrolls only when GetHasOpenWindow reports no open window.
            // In AdventureEditor mode that check is skipped.
            if ( Game.Instance.GameMode == GameMode.Adventure && !ZenmevelGUIManager.Instance.GetHasOpenWindow( true, true, true ) )
            { //this only scrolls on the adventure map, and it only scrolls when no popups or anything are open
                CheckForAdventureMapBorderScroll();
            }
            else if ( Game.Instance.GameMode == GameMode.AdventureEditor )
            { //but if we're in adventure editor mode, the cursor bounds are even higher up, as the bottom bar is of no concern to us
                CheckForAdventureMapBorderScroll();
            }
        }
        #endregion
    }
    /// <summary>
    /// Scrolls the adventure map by AdventureMapMoveStep pixels when the secondary-cursor move keys
    /// are held or the cursor is within 40 pixels of the left or right effective edge. Both checks
    /// can fire in the same call, and the right-hand clamp is applied last.
    /// </summary>
    private void CheckForAdventureMapBorderScroll()
    {
        
        // The cursor X here is the offset (not full) cursor position, compared with 40. With a
        // cursor X of 25, the offset drops by 10, and it stops at 0.
        if ( InputHandling.Instance.ActiveKeyBinds[(int)KeyBind.SecondaryCursorMoveLeft] || InputHandling.Instance.CursorZenmevelPointOffsetRaw.X < 40 )
        {
            CurrentAdventureMapOffset -= AdventureMapMoveStep;
            if ( CurrentAdventureMapOffset < 0 )
                CurrentAdventureMapOffset = 0;
        }

        // With an effective width of 1280, the right-edge trigger starts at an X above 1240.
        if ( InputHandling.Instance.ActiveKeyBinds[(int)KeyBind.SecondaryCursorMoveRight] || InputHandling.Instance.CursorZenmevelPointOffsetRaw.X > Instance.EffectiveWidth - 40 )
        {
            CurrentAdventureMapOffset += AdventureMapMoveStep;
            // The right limit comes from the adventure's fog. For example, a fog end of 3000 with
            // a width of 1280 caps the offset at 1720, so the view never passes the fog edge.
            int maxOffsetAllowedDueToFog = Game.Instance.CurrentAdventure.GetFogEndX() - Instance.EffectiveWidth;
            if ( CurrentAdventureMapOffset > maxOffsetAllowedDueToFog )
                CurrentAdventureMapOffset = maxOffsetAllowedDueToFog;
        }

    }

    /// <summary>
    /// Only sets the camera background to ColorMath.AlmostBlack when SetToBlack is true. With false
    /// it leaves the camera as it is.
    /// </summary>
    public void ClearDisplay(bool SetToBlack)
    {
        if ( SetToBlack )
            Game.Instance.MainCameraCamera.backgroundColor = ColorMath.AlmostBlack;
    }

    /// <summary>
    /// Draws one frame. It resets the per-frame pools, computes the effective area, then draws one
    /// of the intro screen, the adventure map, or the theme with boards and cursors. The theme
    /// editor overlay, the loading bar and the letterbox border are added on top, and the delayed
    /// renderer is sorted at the end.
    /// </summary>
    public void UpdateDisplay( bool IsFullVisualUpdate )
    {
        // Per-frame usage of the delayed render and text pools starts over before anything is
        // submitted this frame.
        DelayedRenderer.ResetUsage();
        DelayedGUIText.ResetUsage();

        // Cleared here at the start of every frame, before any rendering in this call.
        Scene.RenderedAnySceneLastFrame = false;
        LastWasFullVisualUpdate = IsFullVisualUpdate;

        // Stepped once per UpdateDisplay, not per fixed tick, so its speed follows the display
        // rate.
        PaletteRotation += Configuration.StreamRotation;
        if ( PaletteRotation > Mat.TwoPID )
            PaletteRotation = 0;

        ClearDisplay(false);


        // While a scene plays, the area is fixed at 800x600 and centered. In a 1280x768 window
        // that gives left 240 and top 84. These two values are not clamped, so a window smaller
        // than 800x600 gives negative values.
        if ( Game.Instance.CurrentScene != null )
        {
            EffectiveWidth = 800;
            EffectiveHeight = 600;
            EffectiveLeft = ( ActualWidth - EffectiveWidth ) / 2;
            EffectiveTop = ( ActualHeight - EffectiveHeight ) / 2;
        }
        else
        {
            // Otherwise the area is the window size capped at 1280x768 and centered. A 1920x1080
            // window gives 1280x768 at left 320 and top 156. A 1024x600 window gives 1024x600 at
            // 0,0, and the clamps keep both values at zero or above.
            EffectiveWidth = ActualWidth;
            EffectiveHeight = ActualHeight;
            if ( EffectiveWidth > 1280 )
                EffectiveWidth = 1280;
            if ( EffectiveHeight > 768 )
                EffectiveHeight = 768;
            EffectiveLeft = ( ActualWidth - EffectiveWidth ) / 2;
            EffectiveTop = ( ActualHeight - EffectiveHeight ) / 2;
            if ( EffectiveTop < 0 )
                EffectiveTop = 0;
            if ( EffectiveLeft < 0 )
                EffectiveLeft = 0;
        }
        
        // Reset after the effective area is known, so everything submitted below belongs to this
        // frame.
        renderer.Reset();

        // Three exclusive branches, checked in order. Any pending load or theme image load shows
        // the intro screen. Otherwise an adventure map with no menu and no scene is drawn.
        // Otherwise the full game view is drawn.
        if ( GameLoop.Instance.LoadingItems > 0 || ( Game.Instance.CurrentTheme != null && Game.Instance.CurrentTheme.GetIsLoadingThemeImages() ) )
            DrawIntroScreen(UnityEngine.Color.white, ShaderType.Normal);
        else if ( ( Game.Instance.GameMode == GameMode.AdventureEditor || Game.Instance.GameMode == GameMode.Adventure ) &&
            Game.Instance.CurrentAdventure != null && !Game.Instance.IsMenuShowing && Game.Instance.CurrentScene == null )
            InternalRenderAdventureMap( IsFullVisualUpdate );
        else
        {
            // Default background for this branch. The scene and theme-editor paths below overwrite
            // it.
            Game.Instance.MainCameraCamera.backgroundColor = GameTheme.GetBackgroundDiffuse();

            #region Checks for loading stuff before drawing
            if ( GameLoop.Instance.LoadingHighPriorityItems == 0 )
            { //this is to make sure we don't render theme-related items before they are loaded... it used to be this would happen as part of a 
              //theme reload from inside the editor, but then we stopped the application from incrementing the item loading count during theme editor as well as board editor
              //to keep things more consistent

                if ( Game.Instance.IsMenuShowing )
                    DrawTitleScreen();
                else if ( Game.Instance.CurrentTheme != null )
                {
                    // Weather is drawn only on full visual updates, after the theme itself. Theme
                    // is checked again because Render could change CurrentTheme.
                    Game.Instance.CurrentTheme.Render(renderer);

                    if ( Game.Instance.CurrentTheme != null && Game.Instance.CurrentTheme.Weather != SceneWeatherType.None && IsFullVisualUpdate)
                        Game.Instance.CurrentTheme.RenderWeather(renderer);
                }
            }
            #endregion Checks for loading stuff before drawing


            #region Scene renders OVER the palettes
            // During a scene the board layout below is skipped entirely. The scene is drawn here
            // only when no theme is set.
            if ( Game.Instance.CurrentScene != null )
            {
                Game.Instance.MainCameraCamera.backgroundColor = ColorMath.AlmostBlack;
                if ( Game.Instance.CurrentTheme == null )
                    Game.Instance.CurrentScene.RenderFromInTheme(renderer);
            }
            #endregion Scene renders OVER the palettes
            else
            {
                // Board layout and drawing happen only on full updates with no menu showing and at
                // least one board, which also keeps the division by the board count below from
                // hitting zero.
                if ( IsFullVisualUpdate && !Game.Instance.IsMenuShowing && Game.Instance.GameBoards.Count > 0 )
                {
                    #region determine effective width, etc if we are a total level editor theme

                    // Layout uses board 0's base size for every board. For example, with
                    // EffectiveWidth 1280 and two boards, the width left after the 200-pixel
                    // sidebar is 1080. Each board gets a 540-pixel step, and 500 pixels of that
                    // remain for the board itself after padding.
                    int rawWidth = Game.Instance.GameBoards[0].BaseDisplayPixelWidth;
                    int rawHeight = Game.Instance.GameBoards[0].BaseDisplayPixelHeight;
                    int padding = 40;
                    int sideBarReservedWidth = 200;
                    int effectiveBorderWidth = EffectiveWidth - sideBarReservedWidth;
                    int boardStepWidth = effectiveBorderWidth / Game.Instance.GameBoards.Count;
                    int boardEffectiveWidth = boardStepWidth - padding;

                    // The rawWidth > 0 test also keeps the division below from running on an empty
                    // board. Continuing the example, a 564-wide board in a 500 slot is too wide,
                    // and the horizontal scale is 500/564, about 0.887.
                    bool isTooWide = rawWidth > boardEffectiveWidth && rawWidth > 0;
                    float desiredScaleHorizontal = isTooWide ? ( (float)boardEffectiveWidth / (float)rawWidth ) : 1f;

                    // The header is the level text window's height when that window is visible and
                    // taller than the 40-pixel padding. Otherwise it is the padding itself.
                    int headerSize = ( ( LevelTextDisplay.Instance.IsVisible && LevelTextDisplay.Instance.windowBoxBounds.height > padding ) ? Mathf.RoundToInt( LevelTextDisplay.Instance.windowBoxBounds.height ) : padding );
                    // Vertical need is the board plus the header plus the bottom padding. A
                    // 564-high board with a 40 header needs 644, and in a 600-high area that gives
                    // a vertical scale of 600/644, about 0.932.
                    int effectiveHeight = rawHeight + headerSize + padding;

                    bool isTooTall = effectiveHeight > EffectiveHeight;
                    float desiredScaleVertical = isTooTall ? ( (float)EffectiveHeight / (float)effectiveHeight ) : 1f;

                    bool useRenderScale = isTooWide || isTooTall;

                    //pick whichever gives us a smaller scale, since they're both designed to fit this more into the limited space we have
                    //in particular, the vertical bit is designed to make sure we don't run off the screen on small widescreen so the zoomout
                    //cuts out both the top and bottom, or cuts out the buttons, but beyond that we want to make sure we're not getting smaller
                    //than we need to given the horizontal zoom level
                    float renderScale = 1f;
                    // The smaller scale wins so that the board fits in both directions. In the
                    // example, 0.887 is chosen over 0.932.
                    if ( useRenderScale )
                    {
                        if ( desiredScaleHorizontal < desiredScaleVertical )
                            renderScale = desiredScaleHorizontal;
                        else
                            renderScale = desiredScaleVertical;
                    }

                    // Reads board 0's EffectiveDisplayPixelHeight before the loop below updates
                    // it, so this centering uses the value left from the previous frame. The
                    // result is never placed above the header.
                    int boardLocationY = ( EffectiveHeight - ( Game.Instance.GameBoards[0].EffectiveDisplayPixelHeight ) ) / 2;
                    if ( boardLocationY < headerSize )
                        boardLocationY = headerSize;

                    // Used only for multiple boards. Without scaling it is half of the slack in
                    // each slot (a 500 slot with a 400 board gives 50). With scaling it is 0.
                    int boardLocationX = ( useRenderScale ) ? ( 0 ) : ( boardEffectiveWidth - rawWidth );
                    if ( boardLocationX < 0 )
                        boardLocationX = 0;
                    boardLocationX /= 2;

                    // Every board gets the same scale, and its effective size is its base size
                    // times that scale, rounded. A 564-wide board at 0.887 becomes 500.
                    foreach ( GameBoard board in Game.Instance.GameBoards )
                    {
                        board.UseRenderScale = useRenderScale;
                        board.RenderScale = renderScale;
                        if ( useRenderScale )
                        {
                            board.EffectiveDisplayPixelWidth = Mathf.RoundToInt( board.BaseDisplayPixelWidth * renderScale );
                            board.EffectiveDisplayPixelHeight = Mathf.RoundToInt( board.BaseDisplayPixelHeight * renderScale );
                        }
                        else
                        {
                            board.EffectiveDisplayPixelWidth = board.BaseDisplayPixelWidth;
                            board.EffectiveDisplayPixelHeight = board.BaseDisplayPixelHeight;
                        }
                    }
                    // The level text display's bounds height plus 6 above and 6 below can push all
                    // boards further down than the header did.
                    if ( LevelTextDisplay.Instance.IsVisible )
                    {
                        int innerWidthAndHeight = Mathf.RoundToInt( LevelTextDisplay.Instance.Bounds.height ) + 6 + 6;
                        if ( innerWidthAndHeight > boardLocationY )
                            boardLocationY = innerWidthAndHeight;
                    }

                    // A single board is centered, then moved left if its right edge would pass the
                    // reserved sidebar plus padding. In a 1280 area the limit is 1040. A 900-wide
                    // board centered at 190 would end at 1090, so it moves to 140.
                    if ( Game.Instance.GameBoards.Count == 1 )
                    {
                        GameBoard board = Game.Instance.GameBoards[0];
                        board.LocationX = ( EffectiveWidth - board.EffectiveDisplayPixelWidth ) / 2;
                        board.LocationY = boardLocationY;

                        int boardMaxX = EffectiveWidth - sideBarReservedWidth - padding;
                        if ( board.LocationX + board.EffectiveDisplayPixelWidth > boardMaxX )
                            board.LocationX = boardMaxX - board.EffectiveDisplayPixelWidth;
                        if ( board.LocationX < 0 )
                            board.LocationX = 0;
                    }
                    else
                    {
                        // Multiple boards sit side by side, one step apart. Each is offset by the
                        // same boardLocationX, and all share one Y.
                        int lastOffset = 0;
                        foreach ( GameBoard board in Game.Instance.GameBoards )
                        {
                            board.LocationX = lastOffset + boardLocationX;
                            board.LocationY = boardLocationY;
                            lastOffset += boardStepWidth;
                        }
                    }
                    #endregion
                    #region Setup Cursors
                    // When a usable item is loaded into the secondary or tertiary cursor, that
                    // cursor is drawn on its item-use board instead of its normal board.
                    GameBoard boardForSecondaryKeyboard = InputHandling.Instance.BoardSecondaryKeyboard;
                    if ( InputHandling.Instance.UsableItemLoadedIntoSecondaryCursor != null )
                        boardForSecondaryKeyboard = InputHandling.Instance.BoardSecondaryKeyboard_ForItemUse;
                    GameBoard boardForTertiaryKeyboard = InputHandling.Instance.BoardTertiaryKeyboard;
                    if ( InputHandling.Instance.UsableItemLoadedIntoTertiaryCursor != null )
                        boardForTertiaryKeyboard = InputHandling.Instance.BoardTertiaryKeyboard_ForItemUse;
                    #endregion
                    // Per-board drawing. Renderer state is set per board, and tiles, blocks,
                    // overlays and effects are submitted in a fixed order.
                    for ( int i = 0; i < Game.Instance.GameBoards.Count; i++ )
                    {
                        GameBoard board = Game.Instance.GameBoards[i];

                        // UpdateGUI draws the HUD labels only once the current board has this flag
                        // set.
                        board.HasRendered = true;

                        // Every FromBase or PossiblyScaled draw below is placed relative to this
                        // board's position and scaled by its render scale.
                        renderer.UseRenderScale = board.UseRenderScale;
                        renderer.RenderScale = board.RenderScale;
                        renderer.BaseX = board.LocationX;
                        renderer.BaseY = board.LocationY;


                        // Tiles are drawn in two passes, first with false and then with true, so
                        // every tile finishes the first pass before any tile starts the second.
                        foreach ( GameBoardTile tile in board.Tiles )
                            tile.Render(renderer, false);

                        foreach ( GameBoardTile tile in board.Tiles )
                            tile.Render(renderer, true);


                        // When the board shows a message, blocks, overlays and effects are
                        // skipped. UpdateGUI draws the message text instead.
                        if ( board.DisplayMessageInsteadOfBoard != "" )
                        {
                            //don't draw the blocks; instead we'll draw the GUI text that happens in the below section

                        }
                        else
                        {
                            // Blocks are split by SpecialData.IsDrawnAfterAllOtherBlocks. Normal
                            // blocks are drawn, then their overlays. Late blocks are drawn only
                            // after that, then their overlays, so late blocks are submitted after
                            // every normal block.
                            foreach ( Block block in board.Blocks )
                                if ( block.SpecialData == null || !block.SpecialData.IsDrawnAfterAllOtherBlocks )
                                    block.Render(renderer);

                            foreach ( Block block in board.Blocks )
                                if ( block.SpecialData == null || !block.SpecialData.IsDrawnAfterAllOtherBlocks )
                                    block.RenderOverlay(renderer);

                            foreach ( Block block in board.Blocks )
                                if ( block.SpecialData != null && block.SpecialData.IsDrawnAfterAllOtherBlocks )
                                    block.Render(renderer);

                            foreach ( Block block in board.Blocks )
                                if ( block.SpecialData != null && block.SpecialData.IsDrawnAfterAllOtherBlocks )
                                    block.RenderOverlay(renderer);

                           

                            //overlay only
                            foreach ( GameBoardTile tile in board.Tiles )
                                tile.RenderOverlay(renderer);

                            // Effects are submitted after the tile overlays in this order:
                            // explosions, trails, streams, score texts, combo texts, win effects.
                            foreach ( BoardStreamExplosion BSE in board.StreamExplosions )
                                BSE.Render(renderer);

                            foreach ( BoardStreamTrail BST in board.StreamTrails )
                                BST.Render(renderer);

                            foreach ( BoardStream BS in board.Streams )
                                BS.Render(renderer);

                            foreach ( BoardScoreText BST in board.ScoreTexts )
                                BST.Render(renderer);
                            foreach ( BoardComboText BCT in board.ComboTexts )
                                BCT.Render(renderer);
                            foreach ( BoardWinEffect BWE in board.WinEffects )
                                BWE.Render(renderer);
                        }

                        #region Secondary Cursors
                        // The secondary cursor appears when it is active or there is more than one
                        // local player, and only on the board chosen above. Its center is the
                        // column or row times 47 plus 23, so column 3 and row 2 give 164, 117.
                        if ( ( InputHandling.Instance.SecondaryCursorIsActive || Game.Instance.NumberLocalPlayers > 1 )
                            && boardForSecondaryKeyboard == board )
                        {
                            int loc1X = InputHandling.Instance.SecondaryCursorColumn * 47 + 23;
                            int loc1Y = InputHandling.Instance.SecondaryCursorRow * 47 + 23;

                            // Drawn from the board base set above, so the cell position follows
                            // the board's placement and scale.
                            renderer.DrawImageFromCenterPossiblyScaledFromBase(imgSecondaryCursor.CurrentImage, loc1X, loc1Y, UnityEngine.Color.white, ShaderType.Normal, 0f);

                            if ( InputHandling.Instance.UsableItemLoadedIntoSecondaryCursor != null )
                            {
                                InputHandling.Instance.UsableItemLoadedIntoSecondaryCursor.Render(renderer, loc1X, loc1Y, DrawDarkType.NotDark, DrawScaleType.PossiblyScaled);
                            }
                        }
                        #endregion
                        // The tertiary cursor uses the same image and the same cell arithmetic as
                        // the secondary cursor, but only when it is active.
                        if ( InputHandling.Instance.TertiaryCursorIsActive && boardForTertiaryKeyboard == board )
                        {
                            int loc2X = InputHandling.Instance.TertiaryCursorColumn * 47 + 23;
                            int loc2Y = InputHandling.Instance.TertiaryCursorRow * 47 + 23;

                            renderer.DrawImageFromCenterPossiblyScaledFromBase(imgSecondaryCursor.CurrentImage, loc2X, loc2Y, UnityEngine.Color.white, ShaderType.Normal, 0f);

                            if ( InputHandling.Instance.UsableItemLoadedIntoTertiaryCursor != null )
                            {
                                InputHandling.Instance.UsableItemLoadedIntoTertiaryCursor.Render(renderer, loc2X, loc2Y, DrawDarkType.NotDark, DrawScaleType.PossiblyScaled);
                            }
                        }

                        // Scaling is switched off for the rest of this board's draws, so the wind
                        // overlay and the item palette use plain pixel positions.
                        renderer.UseRenderScale = false;

                        #region Render wind indicator arrows
                        // The wind image is loaded the first time any board has a nonzero wind
                        // speed. The overlay spans the board's effective size.
                        if ( board.WindSpeedDisp != 0 )
                        {
                            if ( imgWind == null )
                                imgWind = Game.Instance.LoadImage( "Misc/Wind", true, false );

                            renderer.DrawUVImage( imgWind, board.LocationX, board.LocationY, imgWindUVX, 0,
                                board.EffectiveDisplayPixelWidth, board.EffectiveDisplayPixelHeight,
                                UnityEngine.Color.white, ShaderType.Normal, 0f, false, false, false );
                        }
                        #endregion

                        #region Render Item Palette
                        // The palette sits 4 pixels right of the board and 64 below its top, plus
                        // 32 for each visible revive, claim victory or admit defeat button. This
                        // matches how UpdateGUI stacks those buttons 32 apart. A board at 240 that
                        // is 564 wide gives itemsX 808.
                        int itemsX = board.LocationX + board.EffectiveDisplayPixelWidth + 4;
                        int itemsY = board.LocationY + 64;
                        if ( btnRevives != null && i < btnRevives.Length && btnRevives[i] != null && btnRevives[i].IsVisible )
                            itemsY += 32;
                        if ( btnClaimVictoryArray != null && i < btnClaimVictoryArray.Length && btnClaimVictoryArray[i] != null && btnClaimVictoryArray[i].IsVisible )
                            itemsY += 32;
                        if ( btnAdmitDefeatArray != null && i < btnAdmitDefeatArray.Length && btnAdmitDefeatArray[i] != null && btnAdmitDefeatArray[i].IsVisible )
                            itemsY += 32;
                        // Both lists are rebuilt on every full frame. The rectangle list gets one
                        // entry per palette slot, empty slots included, while the item list gets
                        // only non-null items.
                        board.UsableItemsInVisiblePalette.Clear();
                        board.UseableItemsInVisiblePalleteZenmevelRectangles.Clear();

                        int soFar = 0;
                        foreach ( UsableItemDefinition potentialItem in board.ItemsInPalette )
                        {
                            // The rectangle for slot n is placed 32 x n pixels below itemsY.
                            int toAdd = soFar * 32;
                            int widthAndHeightForUsableItemButtons = 32;
                            if ( renderer.UseRenderScale )
                                widthAndHeightForUsableItemButtons = (int)( widthAndHeightForUsableItemButtons * renderer.RenderScale );
                            //the larger the usable item images drawn, the more the gap needs to be, or else they will overlap

                            if ( potentialItem != null )
                            {
                                board.UsableItemsInVisiblePalette.Add( potentialItem );

                                if ( potentialItem.Image != null )
                                {
                                    // An item with an image gets a square rectangle as wide as its
                                    // image. Otherwise the 32-pixel default is used.
                                    int imageWidthAndHeight = potentialItem.Image.Width;
                                    if ( renderer.UseRenderScale)
                                        imageWidthAndHeight = (int)(imageWidthAndHeight * renderer.RenderScale);

                                    board.UseableItemsInVisiblePalleteZenmevelRectangles.Add( //note that this is NOT centered
                                        ZenmevelRectangle.Create( itemsX, itemsY + toAdd, imageWidthAndHeight, imageWidthAndHeight ) );
                                }
                                else
                                {
                                    board.UseableItemsInVisiblePalleteZenmevelRectangles.Add( //note that this is NOT centered
                                        ZenmevelRectangle.Create( itemsX, itemsY + toAdd, widthAndHeightForUsableItemButtons, widthAndHeightForUsableItemButtons ) );
                                }
                            }
                            else
                            {
                                board.UseableItemsInVisiblePalleteZenmevelRectangles.Add( //note that this is NOT centered
                                    ZenmevelRectangle.Create( itemsX, itemsY + toAdd, widthAndHeightForUsableItemButtons, widthAndHeightForUsableItemButtons ) );
                            }
                            soFar++;
                        }
                        // Every slot gets a button background. Slots whose index is below the
                        // number of non-null items are full white and the rest are quarter alpha,
                        // so 5 slots with 3 items show 3 bright slots.
                        for ( int i3 = 0; i3 < board.ItemsInPalette.Length; i3++ )
                        {
                            renderer.DrawImage( imgButtonItem,
                                itemsX, itemsY + i3 * 32,
                                i3 < board.UsableItemsInVisiblePalette.Count ? Color.white : ColorMath.WhiteQuarterA,
                                ShaderType.Normal, 0f, false );
                        }
                        // Items are drawn by their index in the compacted list, so they pack into
                        // the top slots. An item whose Type is UsableItemType.Length is not drawn,
                        // as the inline note says.
                        for ( int i3 = 0; i3 < board.UsableItemsInVisiblePalette.Count; i3++ )
                        {
                            UsableItemDefinition usable = board.UsableItemsInVisiblePalette[i3];
                            if ( usable.Type != UsableItemType.Length ) //this is a special null type, don't bother drawing
                                usable.Render( renderer,
                                    itemsX, itemsY + i3 * 32, DrawDarkType.NotDark, DrawScaleType.CenteredFromLeftWithEffectivePositioning );
                        }
                        #endregion Render Item Palette
                    }

                    #region Cursor rendering
                    // The main cursor is drawn only outside the level editor, while running, with
                    // a mouse board. A held key bind at index 2 shows the arrow. Otherwise a
                    // loaded item is drawn at the cursor, and otherwise the ready cursor is shown.
                    if ( Game.Instance.GameMode != GameMode.LevelEditor && Game.Instance.RunStatus == RunStatus.Running &&
                        InputHandling.Instance.BoardMouse != null )
                    {
                        if ( InputHandling.Instance.ActiveKeyBinds[2] )
                            renderer.DrawImageScaledFromCenter( imgCursorArrow,
                                InputHandling.Instance.CursorZenmevelPointFullRaw.X, InputHandling.Instance.CursorZenmevelPointFullRaw.Y,
                                UnityEngine.Color.white, ShaderType.Additive, 0f, CursorReadyScale, false, false, true, false );
                        else if ( InputHandling.Instance.UsableItemLoadedIntoPrimaryCursor != null )
                        {
                            InputHandling.Instance.UsableItemLoadedIntoPrimaryCursor.Render(renderer,
                                InputHandling.Instance.CursorZenmevelPointFullRaw.X, InputHandling.Instance.CursorZenmevelPointFullRaw.Y, DrawDarkType.NotDark, DrawScaleType.CenteredFromLeftWithoutEffectivePositioning);
                        }
                        else if ( InputHandling.Instance.BoardMouse.Streams.Count == 0 ||
                            InputHandling.Instance.BoardMouse.GameStyles.Contains( GameStyle.Frenzy ) )
                        {
                            // The animation is advanced before the reduced-stimulation check, so
                            // it keeps running even when the cursor is hidden.
                            imgCursorReady.SetAnimation();
                            if ( !Game.Instance.GameSettings.ReducedVisualStimulation )
                            {
                                renderer.DrawImageScaledFromCenter( imgCursorReady.CurrentImage,
                                    InputHandling.Instance.CursorZenmevelPointFullRaw.X, InputHandling.Instance.CursorZenmevelPointFullRaw.Y,
                                    UnityEngine.Color.white, ShaderType.Additive, CircleRotation, CursorReadyScale, false, false, true, true );
                            }

                        }
                    }
                    #endregion
                }
            }

            // Theme editor overlay, shown only while editing and not testing. The alignment
            // offsets place the 800x600 frame: 240 and 480 are half and all of 1280 minus 800, and
            // 84 and 168 are half and all of 768 minus 600. W, NW and SW keep X at 0. N, NE and NW
            // keep Y at 0.
            if ( Game.Instance.GameMode == GameMode.ThemeEditor && Game.Instance.CurrentTheme != null && !Game.Instance.IsMenuShowing && !ThemeEditorPalette.Instance.IsTestingTheme )
            {
                int themeEditorModifyX = 0;
                int themeEditorModifyY = 0;
                switch ( Game.Instance.CurrentTheme.Alignment )
                {
                    case Alignment.Center:
                    case Alignment.N:
                    case Alignment.S:
                        themeEditorModifyX = 240;
                        break;
                    case Alignment.E:
                    case Alignment.NE:
                    case Alignment.SE:
                        themeEditorModifyX = 480;
                        break;
                }
                switch ( Game.Instance.CurrentTheme.Alignment )
                {
                    case Alignment.Center:
                    case Alignment.E:
                    case Alignment.W:
                        themeEditorModifyY = 84;
                        break;
                    case Alignment.S:
                    case Alignment.SE:
                    case Alignment.SW:
                        themeEditorModifyY = 168;
                        break;
                }

                // The back rectangle is stretched to the whole screen and the background turned
                // black, so the theme frame outline stands out.
                MainCameraLogic.Instance.BackRect.SetScreenPercentage( 1f, 1f );
                Game.Instance.MainCameraCamera.backgroundColor = Color.black;

                // The outline is offset by the theme's own AlignX and AlignY on top of the
                // alignment offsets.
                RenderZenmevelRectangle( themeEditorModifyX + Game.Instance.CurrentTheme.AlignX, themeEditorModifyY + Game.Instance.CurrentTheme.AlignY, 800, 600, 1f, Color.black );
                foreach ( GameThemeLayer GTL in Game.Instance.CurrentTheme.Layers )
                {
                    // Sprite borders are drawn under the cursor for the selected layer, or for all
                    // layers while key bind 20 is held.
                    if ( InputHandling.Instance.ActiveKeyBinds[20] || ThemeEditorPalette.Instance.SelectedLayer == GTL )
                    {
                        foreach ( GameThemeSprite GTS in GTL.Sprites )
                        {
                            if ( InputHandling.Instance.IsZenmevelPointWithinZenmevelRectangle( InputHandling.Instance.CursorZenmevelPointOffsetRaw, GTS.Bounds ) )
                            {
                                GTS.RenderBorder( renderer, Game.Instance.CurrentTheme.AlignX, Game.Instance.CurrentTheme.AlignY, Color.black );
                            }
                        }
                    }
                }
            }
        }

        #region Render Loading Bar
        // The loading bar needs all four images loaded, since each is drawn below.
        if ( ProgressBarBorder != null &&
            ProgressBarDark != null && ProgressBarLight != null && ProgressBarFace != null )
        {
            if ( ProgressBarBorder.Texture != null &&
                ProgressBarDark.Texture != null && ProgressBarLight.Texture != null && ProgressBarFace.Texture != null )
            {
                if ( GameLoop.Instance.LoadingItems > 0 || ( Game.Instance.CurrentTheme != null && Game.Instance.CurrentTheme.GetIsLoadingThemeImages() ) )
                {
                    // During item loading, progress is the share of items whose images are no
                    // longer in LoadingGameImages. With 50 items and 20 left it is 0.6. During a
                    // theme load it is the share of theme images finished.
                    int numLeft = Game.Instance.LoadingGameImages.Count;

                    double ratio = 0.0;
                    if ( GameLoop.Instance.LoadingItems > 0 )
                        ratio = (double)( GameLoop.Instance.LoadingItems - numLeft ) / (double)GameLoop.Instance.LoadingItems;
                    else if ( Game.Instance.CurrentTheme != null && Game.Instance.CurrentTheme.ThemeImages.Count > 0 )
                        ratio = (double)( Game.Instance.CurrentTheme.ThemeImages.Count - Game.Instance.CurrentTheme.GetLoadingThemeImageCount() ) / Game.Instance.CurrentTheme.ThemeImages.Count;
                    // The counts come from separate sources, so the ratio is clamped to 0 to 1
                    // before it sets the bar width.
                    if ( ratio < 0.0 )
                        ratio = 0.0;
                    if ( ratio > 1.0 )
                        ratio = 1.0;
                    // The bar is centered horizontally and anchored 350 pixels above the bottom.
                    // At 1280x768 the border sits at 384,418 and the inside at 422,618. At ratio
                    // 0.6 the lit part is round(432 x 0.6) = 259 pixels.
                    int maxLeft = ( EffectiveWidth - 512 ) / 2;
                    int maxTop = EffectiveHeight - 350;

                    int insideLeft = maxLeft + 38;
                    int insideTop = maxTop + 200;

                    int width1 = 432;
                    int width2 = (int)System.Math.Round( width1 * ratio );

                    // The dark track spans the full 432 pixels and the light fill spans only the
                    // progress width. Both scroll by ProgressBarXOff for a moving texture.
                    renderer.DrawUVImage( ProgressBarDark, insideLeft, insideTop, ProgressBarXOff, 0, width1, 128, Color.white, ShaderType.Normal, 0f, false, false, true );
                    renderer.DrawUVImage( ProgressBarLight, insideLeft, insideTop, ProgressBarXOff, 0, width2, 128, Color.white, ShaderType.Normal, 0f, false, false, true );

                    renderer.DrawImage( ProgressBarBorder, maxLeft, maxTop, ShaderType.Normal, 0f, false );
                    // The face image rides the end of the fill, 46 pixels left of it and 15 down.
                    renderer.DrawImage( ProgressBarFace, insideLeft + width2 - 46, insideTop + 15, ShaderType.Normal, 0f, false );
                }
                else
                {
                    // The first frame with nothing loading flips HasPassedInitialLoad once. Only
                    // on that frame, and only for the Steam version with a non-empty running-check
                    // message, a popup is shown whose two delegates both close the game.
                    if ( !GameLoop.Instance.HasPassedInitialLoad )
                    {
                        GameLoop.Instance.HasPassedInitialLoad = true;
                        string runningMessage = SteamworksController.RunningCheck();
                        if ( runningMessage != "" && Game.Instance.IsSteamVersion )
                        {
                            ConfirmPopup.Instance.Show( Language.Current.GetValue( "SteamExit" ) + Environment.NewLine + runningMessage,
                                delegate { Game.Instance.ForceClose() ; },
                                delegate { Game.Instance.ForceClose() ; } );
                        }
                    }
                }
            }
        }
        #endregion Render Loading Bar

        #region Render border around the board
        // The four edge lines get a width parameter of 1 plus half the unused margin, so they grow
        // to cover the letterbox bands. A 1920-wide window with a 1280 area gives 321 on the
        // vertical edges. They are dark red while debug output is on.
        float extraX = ( ActualWidth - EffectiveWidth ) / 2f;
        if ( extraX < 0f )
            extraX = 0f;
        float extraY = ( ActualHeight - EffectiveHeight ) / 2f;
        if ( extraY < 0f )
            extraY = 0f;
        renderer.DrawLineVertical( 0, -1, ActualHeight + 1, 1f + extraX,
            DebugOutputOn ? ColorMath.DarkRed : ColorMath.AlmostBlack );
        renderer.DrawLineHorizontal( -1, ActualWidth + 1, 0, 1f + extraY,
            DebugOutputOn ? ColorMath.DarkRed : ColorMath.AlmostBlack );

        renderer.DrawLineVertical( ActualWidth, -1, ActualHeight + 1, 1f + extraX,
            DebugOutputOn ? ColorMath.DarkRed : ColorMath.AlmostBlack );
        renderer.DrawLineHorizontal( -1, ActualWidth + 1, ActualHeight, 1f + extraY,
            DebugOutputOn ? ColorMath.DarkRed : ColorMath.AlmostBlack );
        #endregion

        // Called last, after every draw for the frame has been submitted.
        DelayedRenderer.SortToOptimize();
    }

    /// <summary>
    /// Returns if no adventure is loaded. The plushie animator is built from the Misc/Plushie
    /// frames the first time through. The map is then rendered at the current scroll offset.
    /// </summary>
    private void InternalRenderAdventureMap( bool IsFullVisualUpdate )
    {
        if ( Game.Instance.CurrentAdventure == null )
            return;

        if ( ImgPlushy == null )
        {
            List<GameImage> images = new List<GameImage>();
            Game.Instance.FillAnimationList( images, "Misc/Plushie", true );
            ImgPlushy = Game.Instance.LoadAnimator( "Misc/Plushie", images, true );
        }

        Game.Instance.MainCameraCamera.backgroundColor = ColorMath.AlmostBlack;
        Game.Instance.CurrentAdventure.Render( renderer, CurrentAdventureMapOffset, IsFullVisualUpdate );
    }

    /// <summary>
    /// Returns early when there is no title menu or its images are still loading. The vendor logo
    /// is drawn only once loaded, while the main logo is drawn every time. While IntroInitialFade
    /// is above zero, the intro is drawn over the menu with that alpha, and the alpha drops by 0.05
    /// per call.
    /// </summary>
    public void DrawTitleScreen()
    {
        if (GameTheme.TitleMenu == null)
            return;

        if ( GameTheme.TitleMenu.GetIsLoadingThemeImages() )
            return;

        GameTheme.TitleMenu.Render(renderer);

        if ( VendorLogo != null && !VendorLogo.FailedToLoad && VendorLogo.Texture != null )
            renderer.DrawImage( VendorLogo, Instance.EffectiveWidth - 200, Instance.EffectiveHeight - 340, ShaderType.Normal, 0f, false );
        renderer.DrawImage( ZenmevelLogo, Instance.EffectiveWidth - 200, Instance.EffectiveHeight - 180, ShaderType.Normal, 0f, false );




        #region Fading Out of Intro
        if ( IntroInitialFade > 0f )
        {
            IntroInitialFade -= 0.05f;
            Color fade = new Color(1f, 1f, 1f, IntroInitialFade);
            DrawIntroScreen(fade, ShaderType.Normal);
        }
        #endregion

    }

    /// <summary>
    /// Draws the intro as a 3x2 grid of 512-pixel tiles laid out for 1280 pixels, tinted with C. It
    /// draws nothing until all seven images have textures.
    /// </summary>
    public void DrawIntroScreen(Color C, ShaderType ShaderType)
    {
        if (IntroUpperLeft == null || IntroUpperCenter == null || IntroUpperRight == null || IntroLowerLeft == null || IntroLowerCenter == null || IntroLowerRight == null || IntroCharacter == null )
            return;

        if ( IntroUpperLeft.Texture == null || IntroUpperCenter.Texture == null || IntroUpperRight.Texture == null || 
            IntroLowerLeft.Texture == null || IntroLowerCenter.Texture == null || IntroLowerRight.Texture == null || IntroCharacter.Texture == null )
            return; //the usual considerations around renderer level checks are legit
        
        int leftOffset = 0;
        int topOffset = 0;
        // In an area narrower than 1280 the whole grid shifts left by half the difference. A 1024
        // width gives a leftOffset of -128, so the middle of the 1280 layout stays centered.
        if ( Instance.EffectiveWidth < 1280 )
            leftOffset = -(( 1280 - Instance.EffectiveWidth ) / 2 );
        //Make sure to properly center it!
        
        renderer.DrawImage(IntroUpperLeft, leftOffset, topOffset, C, ShaderType, 0f, false);
        renderer.DrawImage(IntroUpperCenter, 512 + leftOffset, topOffset, C, ShaderType, 0f, false);
        renderer.DrawImage(IntroUpperRight, 1024 + leftOffset, topOffset, C, ShaderType, 0f, false);
        renderer.DrawImage(IntroLowerLeft, leftOffset, 512 + topOffset, C, ShaderType, 0f, false);
        renderer.DrawImage(IntroLowerCenter, 512 + leftOffset, 512 + topOffset, C, ShaderType, 0f, false);
        renderer.DrawImage(IntroLowerRight, 1024 + leftOffset, 512 + topOffset, C, ShaderType, 0f, false);

        // The character and logo are drawn only before the first load finishes. The character is
        // centered near 640,434, using half its width for both axes, and is skipped in windows
        // shorter than 730 pixels.
        if ( !GameLoop.Instance.HasPassedInitialLoad )
        {
            int halfWidth = IntroCharacter.Width / 2;

            if ( Instance.ActualHeight >= 730 ) //if we'll clip once they get their ears, just don't draw at all please
                renderer.DrawImage( IntroCharacter, 640 - halfWidth + leftOffset, 434 - halfWidth + topOffset, C, ShaderType, 0f, false );

            renderer.DrawImage( ZenmevelLogo, Instance.EffectiveWidth - 200, Instance.EffectiveHeight - 180, C, ShaderType, 0f, false );
        }

        if (VendorLogo != null && !VendorLogo.FailedToLoad &&  VendorLogo.Texture != null )
            renderer.DrawImage( VendorLogo, Instance.EffectiveWidth - 200, Instance.EffectiveHeight - 340, ShaderType.Normal, 0f, false );
    }

    /// <summary>
    /// Clears IsMouseDown on every per-board button. UpdateGUI reads IsMouseDown to fast-forward,
    /// revive and open the confirm popups, so a press left over from the previous board would
    /// otherwise act on the new one. Arrays that have not been created yet are skipped.
    /// </summary>
    public void ResetHUDButtonStatesForNewBoard()
    {
        if (btnFastForwards != null)
        {
            foreach (ZenmevelCustomButton btnFastForward in btnFastForwards)
            {
                btnFastForward.IsMouseDown = false;
            }
        }

        if (btnUltraFastForwards != null)
        {
            foreach (ZenmevelCustomButton btnUltraFastForward in btnUltraFastForwards)
            {
                btnUltraFastForward.IsMouseDown = false;
            }
        }

        if (btnRevives != null )
        {
            foreach ( ZenmevelCustomButton btnRevive in btnRevives )
            {
                btnRevive.IsMouseDown = false;
            }
        }

        if ( btnClaimVictoryArray != null )
        {
            foreach ( ZenmevelCustomButton btnClaimVictory in btnClaimVictoryArray )
            {
                btnClaimVictory.IsMouseDown = false;
            }
        }

        if ( btnAdmitDefeatArray != null )
        {
            foreach ( ZenmevelCustomButton btnAdmitDefeat in btnAdmitDefeatArray )
            {
                btnAdmitDefeat.IsMouseDown = false;
            }
        }


    }

    /// <summary>
    /// Lays out the non-window GUI for this frame after UpdateDisplay, in this order: the scene
    /// case, the menu flag, HUD text along the side, per-board buttons, the top-right and
    /// bottom-right button rows, the main-menu button rows, local messages, then the network and
    /// update buttons.
    /// </summary>
    public void UpdateGUI(bool IsFullUpdate)
    { //for gui stuff that isn't window-based... or it is be eventually, if we're not too lazy
        
        // While a scene plays, the menu flag is forced off, the scene draws its own GUI and a skip
        // button appears. The method then returns, so every other control keeps the visibility it
        // had on the last non-scene call.
        if ( Game.Instance.CurrentScene != null )
        {
            Game.Instance.IsMenuShowing = false;
            Game.Instance.CurrentScene.RenderGUI( renderer );

            // A 150x26 skip button 10 pixels in from the bottom-right of the whole window, not the
            // effective area. At 1280x768 it sits at 1120,732.
            Rect skipTutorial = new Rect(Instance.ActualWidth - 150 - 10, Instance.ActualHeight - 26 - 10, 150, 26);
            if ( btnSkipCutscene == null )
            {
                btnSkipCutscene = new ZenmevelButton();
                btnSkipCutscene.childBounds = skipTutorial;
                btnSkipCutscene.SetText(Language.Current.GetValue("SkipCutscene"));
                // Clicking ends the current scene.
                btnSkipCutscene.SetClickDelegate(delegate { Game.Instance.CurrentScene.End(); });
                ZenmevelGUIManager.Instance.FloatingControls.Add(btnSkipCutscene);
            }
            btnSkipCutscene.childBounds = skipTutorial;
            btnSkipCutscene.IsVisible = true;
            return;
        }

        if ( btnSkipCutscene != null )
            btnSkipCutscene.IsVisible = false;
        // The menu flag is rebuilt each call. It starts from ShowMenuRegardlessOfWindowState, then
        // any visible interrupt window, or any non-palette window counted as a main-menu window,
        // sets it.
        Game.Instance.IsMenuShowing = Game.Instance.ShowMenuRegardlessOfWindowState;

        if ( !Game.Instance.IsMenuShowing )
        {
            foreach ( AbstractZenmevelWindow window in ZenmevelGUIManager.Instance.AllWindows )
            {
                if ( !window.IsVisible )
                    continue;

                if ( window.IsInterruptWindow )
                    Game.Instance.IsMenuShowing = true;
                if ( !window.IsPaletteStyleWindow &&
                     window.CountsAsMainMenuWindow )
                    Game.Instance.IsMenuShowing = true;
            }
        }

        // Running Y cursor for the HUD, relative to EffectiveTop. Each HUD line adds its text
        // height, and groups are separated by hudClearance.
        int sidebarOffset;
        if ( IsFullUpdate )
        {
            // A single running board starts the HUD level with that board's top. Otherwise it
            // starts at 38.
            if ( Game.Instance.CurrentGameBoard != null && Game.Instance.GameBoards.Count == 1 && Game.Instance.RunStatus == RunStatus.Running )
                sidebarOffset = Game.Instance.CurrentGameBoard.LocationY;
            else
                sidebarOffset = 38; //used to be position 64 for leveleditor
            // 18 pixels between HUD groups. The label and value inside a group are pulled together
            // by itemClearance, which is 2.
            int hudClearance = 18;
            int hudClearanceZoomed = hudClearance;
            if ( renderer.UseRenderScale )
                hudClearanceZoomed = (int)( hudClearanceZoomed * renderer.RenderScale );
            int itemClearance = 2;

            #region gui labels
            // HUD labels wait until UpdateDisplay has drawn the current board, since their layout
            // depends on its position.
            if ( Game.Instance.CurrentGameBoard != null && Game.Instance.CurrentGameBoard.HasRendered )
            {
                #region Rectangles on top of board
                if ( !Game.Instance.IsMenuShowing )
                {
                    // Board overlays use the same per-board renderer state that UpdateDisplay
                    // used, so they line up with the drawn board.
                    foreach ( GameBoard board in Game.Instance.GameBoards )
                    {
                        renderer.UseRenderScale = board.UseRenderScale;
                        renderer.RenderScale = board.RenderScale;
                        renderer.BaseX = board.LocationX;
                        renderer.BaseY = board.LocationY;

                        // The replacement message is centered on the board. A 564-wide board with
                        // 200-wide text starts 182 pixels in.
                        if ( board.DisplayMessageInsteadOfBoard != "" )
                        {
                            ZenmevelSize enormousSize = renderer.MeasureGUIText( board.DisplayMessageInsteadOfBoard, FontType.BlackNormal, 1 );
                            
                            renderer.DrawGUITextBorderedPossiblyScaledFromBase( board.DisplayMessageInsteadOfBoard,
                            EffectiveLeft + ( board.EffectiveDisplayPixelWidth - enormousSize.Width ) / 2, 
                            EffectiveTop + ( board.EffectiveDisplayPixelHeight - enormousSize.Height ) / 2,
                            1000, 1000, ColorMath.AlmostWhite, ColorMath.AlmostBlack, FontType.BlackNormal, true );
                        }
                        else
                        {
                            // Block GUI overlays and the optional top message are drawn only when
                            // no replacement message is shown.
                            foreach ( Block block in board.Blocks )
                                block.RenderOverlayGUI( renderer, false );

                            if ( board.DisplayMessageAtTopOfBoard != "" )
                            {
                                ZenmevelSize messageAtTopSize = renderer.MeasureGUIText( board.DisplayMessageAtTopOfBoard, FontType.BlackNormal, 1 );

                                renderer.DrawGUITextBorderedPossiblyScaledFromBase( board.DisplayMessageAtTopOfBoard,
                                EffectiveLeft + ( board.EffectiveDisplayPixelWidth - messageAtTopSize.Width ) / 2, EffectiveTop,
                                1000, 1000, ColorMath.AlmostWhite, ColorMath.AlmostBlack, FontType.BlackNormal, true );
                            }

                            
                        }
                        // Scaling is switched off before the HUD text, which uses plain pixel
                        // positions.
                        renderer.UseRenderScale = false;
                    }
                }
                #endregion


                #region The HUD on the left
                #region Board Name
                // A blank display name is filled from the file name, so the name appears from the
                // next call onward.
                if ( Game.Instance.CurrentGameBoard.DisplayName != "" )
                {
                    RenderGUIHUDTextLine( Game.Instance.CurrentGameBoard.DisplayName, FontType.BlackSmall, ColorMath.LightYellow, ColorMath.DarkKhaki, ref sidebarOffset );

                    sidebarOffset += hudClearance;
                }
                else
                {
                    if ( Game.Instance.CurrentGameBoard.FileName != "" )
                        Game.Instance.CurrentGameBoard.DisplayName = Game.Instance.CurrentGameBoard.FileName;
                }
                #endregion
                #region Author Name
                if ( Game.Instance.CurrentGameBoard.AuthorName != "" )
                {
                    RenderGUIHUDTextLine( Language.LevelBy + Game.Instance.CurrentGameBoard.AuthorName, FontType.BlackSmall, ColorMath.LightYellow, ColorMath.DarkKhaki, ref sidebarOffset );

                    sidebarOffset += hudClearance;
                }
                #endregion
                #region Time
                // The time shows the remaining time when there is a limit, and the elapsed time
                // otherwise. With a 120-second limit at second 95, 25 remain, which gives
                // "00:00:25", trimmed to "00:25". An elapsed 3725 seconds gives "01:02:05", which
                // is left whole.
                if ( Game.Instance.RunStatus == RunStatus.Running || Game.Instance.RunStatus == RunStatus.Paused )
                {
                    string timeString = "";
                    bool isFlashing = false;
                    if ( Game.Instance.CurrentGameBoard.TimeLimit > 0 )
                    {
                        int secondsRemaining = Game.Instance.CurrentGameBoard.TimeLimit - Game.Instance.CurrentGameBoard.GameSecond;
                        if ( secondsRemaining < 0 )
                            secondsRemaining = 0;
                        // Blinking starts at 30 seconds left and stops at zero.
                        if ( secondsRemaining <= 30 && secondsRemaining > 0 )
                            isFlashing = true;
                        timeString = new System.TimeSpan( 0, 0, secondsRemaining ).ToString();
                    }
                    else
                        timeString = new System.TimeSpan( 0, 0, Game.Instance.CurrentGameBoard.GameSecond ).ToString();
                    if ( timeString.StartsWith( "00:" ) )
                        timeString = timeString.Substring( 3 );

                    // Both the label and the value skip drawing while IsFlashing is false during
                    // low time, but they still advance the Y cursor, so the HUD below does not
                    // jump as they blink.
                    RenderGUIHUDTextLine( ( Game.Instance.CurrentGameBoard.TimeLimit > 0 ? Language.TimeRemaining : Language.TimeElapsed ),
                        FontType.BlackSmall, ColorMath.RoyalBlue, ColorMath.AlmostWhite, ref sidebarOffset, isFlashing && !IsFlashing );

                    sidebarOffset -= itemClearance;

                    RenderGUIHUDTextLine( timeString, FontType.BlackNormal, ColorMath.RoyalBlue, ColorMath.AlmostWhite, ref sidebarOffset, isFlashing && !IsFlashing );

                    sidebarOffset += hudClearance;
                }
                #endregion
                #region Score
                // The score uses the "0,000" format, so 42 shows as "0,042" and 12345 as "12,345".
                // A nonzero handicap is appended as a space and a percentage.
                if ( Game.Instance.GameBoards.Count == 1 )
                {
                    RenderGUIHUDTextLine( Language.Score +
                        ( Game.Instance.CurrentGameBoard.HandicapPercent != 0 ? " " + Game.Instance.CurrentGameBoard.HandicapPercent + "%" : "" ),
                        FontType.BlackSmall, ColorMath.RoyalBlue, ColorMath.AlmostWhite, ref sidebarOffset );

                    sidebarOffset -= itemClearance;

                    RenderGUIHUDTextLine( Game.Instance.CurrentGameBoard.BoardScore.ToString( "0,000" ), FontType.BlackNormal, ColorMath.RoyalBlue, ColorMath.AlmostWhite, ref sidebarOffset );

                    sidebarOffset += hudClearance;
                }
                else
                {
                    // With several boards, the first is labeled Score1 and all later boards
                    // Score2.
                    bool isFirstBoard = true;
                    foreach ( GameBoard board in Game.Instance.GameBoards )
                    {
                        RenderGUIHUDTextLine( ( isFirstBoard ? Language.Score1 : Language.Score2 ) +
                            ( board.HandicapPercent != 0 ? " " + board.HandicapPercent + "%" : "" ),
                            FontType.BlackSmall, ColorMath.RoyalBlue, ColorMath.AlmostWhite, ref sidebarOffset );

                        sidebarOffset -= itemClearance;

                        RenderGUIHUDTextLine( board.BoardScore.ToString( "0,000" ), FontType.BlackNormal, ColorMath.RoyalBlue, ColorMath.AlmostWhite, ref sidebarOffset );

                        sidebarOffset += hudClearance;

                        isFirstBoard = false;
                    }
                }
                #endregion
                #region Game Elements
                // The moves-remaining label appears only when the current board has a move limit.
                // Each board then shows either its remaining moves in the normal font, or the
                // moves elapsed so far in the small font. The "#,##0" format shows 1234 as
                // "1,234".
                if ( Game.Instance.RunStatus == RunStatus.Running || Game.Instance.RunStatus == RunStatus.Paused )
                {
                    bool isFirstBoard = true;
                    if ( Game.Instance.CurrentGameBoard.MoveLimit > 0 )
                    {
                        RenderGUIHUDTextLine( Language.MovesRemaining, FontType.BlackSmall, ColorMath.RoyalBlue, ColorMath.AlmostWhite, ref sidebarOffset );
                        sidebarOffset -= itemClearance;
                    }
                    foreach ( GameBoard board in Game.Instance.GameBoards )
                    {
                        if ( board.MoveLimit > 0 )
                        {
                            int movesRemaining = board.MoveLimit - board.NumberOfMoves;
                            RenderGUIHUDTextLineForBoard( isFirstBoard,
                                movesRemaining.ToString( "#,##0" ),
                                FontType.BlackNormal, ColorMath.RoyalBlue, ColorMath.AlmostWhite, ref sidebarOffset );
                        }
                        else
                        {
                            RenderGUIHUDTextLineForBoard( isFirstBoard,
                                Language.MovesElapsed + board.NumberOfMoves.ToString( "#,##0" ),
                                FontType.BlackSmall, ColorMath.RoyalBlue, ColorMath.AlmostWhite, ref sidebarOffset );
                        }
                        sidebarOffset += hudClearance;

                        isFirstBoard = false;
                    }

                    // Stream credits and speed-up lines are shown for every board, but only when
                    // the current board has that style.
                    if ( Game.Instance.CurrentGameBoard.GameStyles.Contains( GameStyle.LimitedStreams ) )
                    {
                        isFirstBoard = true;

                        RenderGUIHUDTextLine( Language.StreamCredits, FontType.BlackSmall, ColorMath.RoyalBlue, ColorMath.AlmostWhite, ref sidebarOffset );
                        sidebarOffset -= itemClearance;

                        foreach ( GameBoard board in Game.Instance.GameBoards )
                        {
                            RenderGUIHUDTextLineForBoard( isFirstBoard,
                                board.StreamCredits.ToString( "#,##0" ),
                                FontType.BlackNormal, ColorMath.RoyalBlue, ColorMath.AlmostWhite, ref sidebarOffset );

                            sidebarOffset += hudClearance;

                            isFirstBoard = false;
                        }
                    }
                    if ( Game.Instance.CurrentGameBoard.GameStyles.Contains( GameStyle.SpeedUp ) )
                    {
                        isFirstBoard = true;
                        RenderGUIHUDTextLine( Language.SpeedIncrease, FontType.BlackSmall, ColorMath.RoyalBlue, ColorMath.AlmostWhite, ref sidebarOffset );
                        sidebarOffset -= itemClearance;


                        foreach ( GameBoard board in Game.Instance.GameBoards )
                        {
                            RenderGUIHUDTextLineForBoard( isFirstBoard,
                                "+" + board.BlockFallSpeedIncrease.ToString(),
                                FontType.BlackNormal, ColorMath.RoyalBlue, ColorMath.AlmostWhite, ref sidebarOffset );

                            sidebarOffset += hudClearance;

                            isFirstBoard = false;
                        }
                    }
                }
                #endregion
                #region Game Over states
                // Only one status line is shown: the editor label first, then win,
                // tutorial-friendly loss or loss with matching colors, then paused. The game-over
                // line is followed by 10 pixels (AdventureMapMoveStep) rather than hudClearance.
                if ( Game.Instance.GameMode == GameMode.LevelEditor )
                {
                    RenderGUIHUDTextLine( Language.BoardEditor, FontType.BlackNormal, ColorMath.RoyalBlue, ColorMath.AlmostWhite, ref sidebarOffset );

                    sidebarOffset += hudClearance;
                }
                else if ( Game.Instance.GetIsOverallGameOver( false ) )
                {
                    RenderGUIHUDTextLine(
                        Game.Instance.CurrentGameBoard.IsVictory ? Language.Win : Game.Instance.CurrentGameBoard.HasTutorialFriendlyLoss ? Language.TutorialFriendlyLose : Language.Lose,
                        FontType.BlackNormal,
                        Game.Instance.CurrentGameBoard.IsVictory ? ColorMath.SuccessGreenInner : Game.Instance.CurrentGameBoard.HasTutorialFriendlyLoss ? ColorMath.MatchCompleteYellowInner : ColorMath.FailureRedInner,
                        Game.Instance.CurrentGameBoard.IsVictory ? ColorMath.SuccessGreenOuter : Game.Instance.CurrentGameBoard.HasTutorialFriendlyLoss ? ColorMath.MatchCompleteYellowOuter : ColorMath.FailureRedOuter,
                        ref sidebarOffset );
                    sidebarOffset += AdventureMapMoveStep;
                }
                else if ( Game.Instance.RunStatus == RunStatus.Paused )
                {
                    RenderGUIHUDTextLine( Language.Paused, FontType.BlackNormal, ColorMath.DarkOrange, ColorMath.AlmostWhite, ref sidebarOffset );
                    sidebarOffset += hudClearance;
                }
                #endregion
                #region Item and or Mode
                // Style buttons are built once, one per GameStyle value, as hidden 32x32 floating
                // controls.
                if ( Game.Instance.GameMode == GameMode.Normal || Game.Instance.GameMode == GameMode.LevelEditorTest )
                {
                    if ( btnGameStyles == null )
                    {
                        btnGameStyles = new List<ZenmevelCustomButton>();
                        for ( int i = 0; i < (int)GameStyle.Length; i++ )
                        {
                            // Copied into a local variable declared inside the loop body, so each
                            // tooltip delegate keeps its own index instead of sharing the loop
                            // variable.
                            int indexForDelegate = i;
                            ZenmevelCustomButton style = new ZenmevelCustomButton();
                            style.childBounds = new Rect( 0f, 0f, 32, 32 );
                            style.IsVisible = false;
                            style.SetMouseoverDelegate( delegate () {
                                // The tooltip shows the style at this button's position in the
                                // current board's list, and shows nothing if the board has fewer
                                // styles than that.
                                if ( Game.Instance.CurrentGameBoard == null )
                                    return;
                                if ( Game.Instance.CurrentGameBoard.GameStyles.Count <= indexForDelegate )
                                    return;
                                GameStyleData GSD = GameStyleData.Dictionary[Game.Instance.CurrentGameBoard.GameStyles[indexForDelegate]];
                                ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "GS_"+GSD.Type+"_ToolTip" ) );
                            } );
                            btnGameStyles.Add( style );
                            ZenmevelGUIManager.Instance.FloatingControls.Add( style );
                        }
                    }
                    // All are hidden first, so buttons beyond the current board's style count stay
                    // hidden.
                    foreach ( ZenmevelCustomButton btn in btnGameStyles )
                        btn.IsVisible = false;


                    if ( Game.Instance.GameMode == GameMode.Normal || Game.Instance.GameMode == GameMode.LevelEditorTest )
                    {
                        GameStyleData data = null;
                        int offsetX = 0;
                        int totalHeight = 0;
                        // Styles are laid out in rows of three. A new row is started only when
                        // more styles remain, moving the HUD down by the image height plus 2. A
                        // style image without a texture is queued for loading and its button stays
                        // hidden.
                        for ( int i = 0; i < Game.Instance.CurrentGameBoard.GameStyles.Count; i++ )
                        {
                            GameStyle styleToShow = Game.Instance.CurrentGameBoard.GameStyles[i];
                            
                            data = GameStyleData.Dictionary[styleToShow];

                            ZenmevelCustomButton style = btnGameStyles[i];
                            if ( data.Image != null )
                            {
                                if ( data.Image.Texture != null )
                                {
                                    totalHeight = data.Image.Height + 15;

                                    style.Image = data.Image;
                                    // Right-aligned, slot n sits (width + 2) x (n + 1) left of the
                                    // right margin. Left-aligned, it sits (width + 2) x n right of
                                    // the board. With 32-pixel images, slot 1 is 68 from the right
                                    // margin or 34 from the board.
                                    style.childBounds = new Rect( GetGUIHUDXOffset( (style.Image.Width + 2) * ( offsetX+1), (style.Image.Width + 2) * offsetX ), (float)sidebarOffset, (float)style.Image.Width, (float)style.Image.Height );
                                    style.IsVisible = true;
                                }
                                else
                                    data.Image.QueueForLoading();
                            }
                            offsetX ++;
                            if ( offsetX >= 3 && i + 1 < Game.Instance.CurrentGameBoard.GameStyles.Count )
                            {
                                offsetX = 0;
                                sidebarOffset += data.Image.Height + 2;
                            }
                        }
                        // Adds the height of the last loaded style image plus 15, so the objective
                        // display starts below the style icons.
                        sidebarOffset += totalHeight;


                        // When aligned to a single board, the objective display is placed 6 pixels
                        // right of the HUD column next to that board. Otherwise its X is set
                        // later, once its width is known.
                        bool isCzCompliant = GetIsAlignedToSingleBoard();
                        if ( isCzCompliant )
                            LevelObjectiveDisplay.Instance.SetX( EffectiveLeft + GetGUIHUDXOffset( 0, 0 ) + 6 );

                        //Make sure the level objective display isn't too tall
                        LevelObjectiveDisplay.Instance.SetY( EffectiveTop + sidebarOffset + 6 );
                        // The height limit is the distance from the display's top to the bottom of
                        // the effective area. It is reduced when the completion-stats button is
                        // visible, then capped to 5 pixels above that button and above the
                        // next-level button.
                        int levelObjectiveMaxHeight = EffectiveTop + EffectiveHeight - Mathf.FloorToInt( LevelObjectiveDisplay.Instance.Bounds.y );
                        if ( btnViewCompletionStats != null && btnViewCompletionStats.IsVisible )
                            levelObjectiveMaxHeight -= Mathf.CeilToInt( btnViewCompletionStats.childBounds.height );
                        if ( btnViewCompletionStats != null && btnViewCompletionStats.IsVisible )
                        {
                            int maxBasedOnCompletionStats = Mathf.FloorToInt( -5f + EffectiveTop + btnViewCompletionStats.childBounds.y -
                                LevelObjectiveDisplay.Instance.Bounds.y );
                            if ( maxBasedOnCompletionStats < levelObjectiveMaxHeight )
                                levelObjectiveMaxHeight = maxBasedOnCompletionStats;
                        }
                        if ( btnNextLevel != null && btnNextLevel.IsVisible )
                        {
                            int maxBasedOnCompletionStats = Mathf.FloorToInt( -5f + EffectiveTop + btnNextLevel.childBounds.y -
                                LevelObjectiveDisplay.Instance.Bounds.y );
                            if ( maxBasedOnCompletionStats < levelObjectiveMaxHeight )
                                levelObjectiveMaxHeight = maxBasedOnCompletionStats;
                        }
                        // If the content is taller than the limit, the height is set to the limit
                        // minus 6 on each side. If it is under 20, it becomes 20. Otherwise it is
                        // set to the content size, and maxedOutHeight is set in that case.
                        bool maxedOutHeight = false;
                        if ( LevelObjectiveDisplay.Instance.LastMaxYTotal > levelObjectiveMaxHeight )
                            LevelObjectiveDisplay.Instance.SetHeight( levelObjectiveMaxHeight - 6 - 6 );
                        else if ( LevelObjectiveDisplay.Instance.LastMaxYTotal < 20 )
                            LevelObjectiveDisplay.Instance.SetHeight( 20 );
                        else
                        {
                            maxedOutHeight = true;
                            LevelObjectiveDisplay.Instance.SetHeight( LevelObjectiveDisplay.Instance.LastMaxYTotal );
                        }

                        // The width follows the same pattern. Aligned, the limit is the space to
                        // the right edge. Otherwise it is the space right of the rightmost board,
                        // with at least 200, and the minimum width is 50.
                        bool maxedOutWidth = false;
                        int levelObjectiveMaxWidth = 0;
                        if ( isCzCompliant )
                            levelObjectiveMaxWidth = EffectiveLeft + EffectiveWidth - Mathf.FloorToInt( LevelObjectiveDisplay.Instance.Bounds.x );
                        else
                        {
                            //I'm not even going to use the math class to do this, because it's probably faster just to do it directly
                            int highest = 0;
                            foreach ( GameBoard board in Game.Instance.GameBoards )
                            {
                                if ( board.LocationX + board.EffectiveDisplayPixelWidth > highest )
                                    highest = board.LocationX + board.EffectiveDisplayPixelWidth;
                            }
                            levelObjectiveMaxWidth = EffectiveLeft + EffectiveWidth - highest;

                            if ( levelObjectiveMaxWidth < 200 )
                                levelObjectiveMaxWidth = 200;
                        }

                        if ( LevelObjectiveDisplay.Instance.LastMaxXTotal > levelObjectiveMaxWidth )
                            LevelObjectiveDisplay.Instance.SetWidth( levelObjectiveMaxWidth - 6 - 6 );
                        else if ( LevelObjectiveDisplay.Instance.LastMaxXTotal < 50 )
                            LevelObjectiveDisplay.Instance.SetWidth( 50 );
                        else
                        {
                            maxedOutWidth = true;
                            LevelObjectiveDisplay.Instance.SetWidth( LevelObjectiveDisplay.Instance.LastMaxXTotal );
                        }

                        // In each case where the display was set exactly to its content size, 20
                        // is taken off its measured bounds.
                        if ( maxedOutHeight && maxedOutWidth )
                        {
                            //ok, so, it's kind of weird we got ourselves into this situation... but we need
                            //to prevent the taller direction from having the taller amount, since it will still be chopped off
                            //see the LevelObjectiveDisplay.cs class to see the bounds obtainers to know just
                            //how much we subtract here
                            LevelObjectiveDisplay.Instance.SetWidth( Mathf.CeilToInt( LevelObjectiveDisplay.Instance.Bounds.width ) - 20 );
                            LevelObjectiveDisplay.Instance.SetHeight( Mathf.CeilToInt( LevelObjectiveDisplay.Instance.Bounds.height ) - 20 );
                        }
                        else if ( maxedOutHeight )
                            LevelObjectiveDisplay.Instance.SetHeight( Mathf.CeilToInt( LevelObjectiveDisplay.Instance.Bounds.height ) - 20 );
                        else if ( maxedOutWidth )
                            LevelObjectiveDisplay.Instance.SetWidth( Mathf.CeilToInt( LevelObjectiveDisplay.Instance.Bounds.width ) - 20 );

                        // When not aligned, the display is right-aligned using its final width.
                        if ( !isCzCompliant )
                            LevelObjectiveDisplay.Instance.SetX( EffectiveLeft + GetGUIHUDXOffset( Mathf.CeilToInt( LevelObjectiveDisplay.Instance.Bounds.width ), 0 ) + 6 );


                        // The objective display's height is added so that the instructions below
                        // start under it.
                        sidebarOffset += Mathf.CeilToInt( LevelObjectiveDisplay.Instance.Bounds.height );
                    }
                }
                #endregion
                #endregion The HUD on the left
            }
            #region Instructions
            // Instructions are shown in the level editor with a single board, or in the theme
            // editor when not testing. Both add 14 pixels first.
            if ( Game.Instance.CurrentGameBoard != null && Game.Instance.GameBoards.Count == 1 )
            {
                string instructionToShow = "";
                if ( Game.Instance.GameMode == GameMode.LevelEditor )
                    instructionToShow = Language.EditorInstructions;
                if ( instructionToShow != "" )
                {
                    sidebarOffset += 14; //this is needed because of the strange LevelObjectiveDisplay math
                    RenderGUIHUDTextLineAlwaysWithoutCornersOrOffset( instructionToShow, FontType.LightNormal, ColorMath.LightGray, ColorMath.DarkGray, ref sidebarOffset );
                    sidebarOffset += hudClearance;
                }
            }
            else
            {
                string instructionToShow = "";
                if ( Game.Instance.GameMode == GameMode.ThemeEditor && !ThemeEditorPalette.Instance.IsTestingTheme )
                    instructionToShow = Language.ThemeEditorInstructions;
                if ( instructionToShow != "" )
                {
                    sidebarOffset += 14; //this is needed because of the strange LevelObjectiveDisplay math
                    RenderGUIHUDTextLineAlwaysWithoutCornersOrOffset( instructionToShow, FontType.LightNormal, ColorMath.LightGray, ColorMath.DarkGray, ref sidebarOffset );
                    sidebarOffset += hudClearance;
                }
            }
            #endregion
            #endregion
        }
        #region Buttons on the left
        // Read once and reused for most button visibility checks below.
        bool isPopupBlockingOtherInput = ZenmevelGUIManager.Instance.GetIsPopupBlockingOtherInput();

        // Each image lookup repeats on every call until it returns a non-null image.
        if ( imgFastForwardOff == null )
            imgFastForwardOff = Game.Instance.GetGameImage( "Buttons/FastForwardOff" );
        if ( imgFastForwardOn == null )
            imgFastForwardOn = Game.Instance.GetGameImage( "Buttons/FastForwardOn" );

        if ( imgUltraFastForwardOff == null )
            imgUltraFastForwardOff = Game.Instance.GetGameImage( "Buttons/UltraFastForwardOff" );
        if ( imgUltraFastForwardOn == null )
            imgUltraFastForwardOn = Game.Instance.GetGameImage( "Buttons/UltraFastForwardOn" );

        if ( imgReviveOff == null )
            imgReviveOff = Game.Instance.GetGameImage( "Buttons/ReviveOff" );
        if ( imgReviveOn == null )
            imgReviveOn = Game.Instance.GetGameImage( "Buttons/ReviveOn" );

        if ( imgClaimVictoryOff == null )
            imgClaimVictoryOff = Game.Instance.GetGameImage( "Buttons/ClaimVictoryOff" );

        if ( imgAdmitDefeatOff == null )
            imgAdmitDefeatOff = Game.Instance.GetGameImage( "Buttons/GiveUpOff" );

        #region On-create buttons and set their visibility to off
        // Two of each per-board button are created once, hidden and 32x32. The fast-forward pair
        // are repeat buttons so that holding them keeps IsMouseDown set.
        if ( btnFastForwards == null )
        {
            btnFastForwards = new ZenmevelCustomButton[2];
            for ( int i = 0; i < btnFastForwards.Length; i++ )
            {
                btnFastForwards[i] = new ZenmevelCustomButton();
                btnFastForwards[i].childBounds = new Rect( 0f, 0f, 32, 32 );
                btnFastForwards[i].IsRepeatButton = true;
                btnFastForwards[i].Image = imgFastForwardOff;
                btnFastForwards[i].IsVisible = false;
                ZenmevelGUIManager.Instance.FloatingControls.Add( btnFastForwards[i] );
            }
        }

        if ( btnUltraFastForwards == null )
        {
            btnUltraFastForwards = new ZenmevelCustomButton[2];
            for ( int i = 0; i < btnUltraFastForwards.Length; i++ )
            {
                btnUltraFastForwards[i] = new ZenmevelCustomButton();
                btnUltraFastForwards[i].childBounds = new Rect( 0f, 0f, 32, 32 );
                btnUltraFastForwards[i].IsRepeatButton = true;
                btnUltraFastForwards[i].Image = imgUltraFastForwardOff;
                btnUltraFastForwards[i].IsVisible = false;
                ZenmevelGUIManager.Instance.FloatingControls.Add( btnUltraFastForwards[i] );
            }
        }

        if ( btnRevives == null )
        {
            btnRevives = new ZenmevelCustomButton[2];
            for ( int i = 0; i < btnRevives.Length; i++ )
            {
                btnRevives[i] = new ZenmevelCustomButton();
                btnRevives[i].childBounds = new Rect( 0f, 0f, 32, 32 );
                btnRevives[i].Image = imgReviveOff;
                btnRevives[i].IsVisible = false;
                ZenmevelGUIManager.Instance.FloatingControls.Add( btnRevives[i] );
            }
        }
        if ( btnClaimVictoryArray == null )
        {
            btnClaimVictoryArray = new ZenmevelCustomButton[2];
            for ( int i = 0; i < btnClaimVictoryArray.Length; i++ )
            {
                btnClaimVictoryArray[i] = new ZenmevelCustomButton();
                btnClaimVictoryArray[i].childBounds = new Rect( 0f, 0f, 32, 32 );
                btnClaimVictoryArray[i].Image = imgClaimVictoryOff;
                btnClaimVictoryArray[i].IsVisible = false;
                ZenmevelGUIManager.Instance.FloatingControls.Add( btnClaimVictoryArray[i] );
            }
        }
        if ( btnAdmitDefeatArray == null )
        {
            btnAdmitDefeatArray = new ZenmevelCustomButton[2];
            for ( int i = 0; i < btnAdmitDefeatArray.Length; i++ )
            {
                btnAdmitDefeatArray[i] = new ZenmevelCustomButton();
                btnAdmitDefeatArray[i].childBounds = new Rect( 0f, 0f, 32, 32 );
                btnAdmitDefeatArray[i].Image = imgAdmitDefeatOff;
                btnAdmitDefeatArray[i].IsVisible = false;
                ZenmevelGUIManager.Instance.FloatingControls.Add( btnAdmitDefeatArray[i] );
            }
        }
        #endregion On-create buttons and set their visibility to off

        // Each slot's buttons are hidden when there is no board for it, the last display was not a
        // full update, or the board is null.
        for ( int i = 0; i < 2; i++ )
        {
            ZenmevelCustomButton btnFastForward = btnFastForwards[i];
            ZenmevelCustomButton btnUltraFastForward = btnUltraFastForwards[i];
            ZenmevelCustomButton btnRevive = btnRevives[i];
            ZenmevelCustomButton btnClaimVictory = btnClaimVictoryArray[i];
            ZenmevelCustomButton btnAdmitDefeat = btnAdmitDefeatArray[i];
            if ( btnFastForward == null || btnUltraFastForward == null || btnRevive == null ||
                 btnClaimVictory == null || btnAdmitDefeat == null )
                continue;
            
            if ( Game.Instance.GameBoards.Count <= i ||
                 !LastWasFullVisualUpdate ||
                 Game.Instance.GameBoards[i] == null )
            {
                btnFastForward.IsVisible = false;
                btnUltraFastForward.IsVisible = false;
                btnRevive.IsVisible = false;
                btnClaimVictory.IsVisible = false;
                btnAdmitDefeat.IsVisible = false;
            }
            else
            {
                GameBoard board = Game.Instance.GameBoards[i];

                // Every per-board button sits 4 pixels right of its board. The Y stacking uses
                // each button's visibility from the previous call, since visibility is set further
                // down. For example, with fast forward and claim visible, fast forward is at +0,
                // ultra at +32 and claim at +64.
                btnFastForward.childBounds.x = board.LocationX + board.EffectiveDisplayPixelWidth + 4;
                btnUltraFastForward.childBounds.x = board.LocationX + board.EffectiveDisplayPixelWidth + 4;
                btnRevive.childBounds.x = board.LocationX + board.EffectiveDisplayPixelWidth + 4;
                btnClaimVictory.childBounds.x = board.LocationX + board.EffectiveDisplayPixelWidth + 4;
                btnAdmitDefeat.childBounds.x = board.LocationX + board.EffectiveDisplayPixelWidth + 4;
                int btnOffset0 = 0;
                if ( btnFastForward.IsVisible )
                {
                    btnFastForward.childBounds.y = board.LocationY + btnOffset0;
                    btnOffset0 += 32;
                    btnUltraFastForward.childBounds.y = board.LocationY + btnOffset0;
                    btnOffset0 += 32;
                }
                if ( btnRevive.IsVisible )
                {
                    btnRevive.childBounds.y = board.LocationY + btnOffset0;
                    btnOffset0 += 32;
                }
                if ( btnClaimVictory.IsVisible )
                {
                    btnClaimVictory.childBounds.y = board.LocationY + btnOffset0;
                    btnOffset0 += 32;
                }
                if ( btnAdmitDefeat.IsVisible )
                {
                    btnAdmitDefeat.childBounds.y = board.LocationY + btnOffset0;
                    btnOffset0 += 32;
                }


                // Fast-forward input is taken only for boards without AI, when the board's global
                // item mode is not RunningShoes, and, in network play, only for the local player's
                // board.
                if ( board.AI == null && board.CurrentGlobalItemMode != UsableItemType.RunningShoes &&
                    ( !NetworkHandling.Instance.IsNetworkPlay || board.BoardIndex == NetworkHandling.Instance.LocalPlayerNumber ) )
                {
                    bool isSuperForwards = false;
                    bool isUltraForwards = false;
                    // On the mouse board, holding either fast-forward button gives fast. Holding
                    // the ultra button also sets ultra.
                    if ( board == InputHandling.Instance.BoardMouse )
                    {
                        if ( btnFastForward.IsMouseDown || btnUltraFastForward.IsMouseDown )
                            isSuperForwards = true;
                        if ( btnUltraFastForward.IsMouseDown )
                            isUltraForwards = true;

                        // A revive uses a fresh random value. IsMouseDown is cleared at once, so
                        // one press revives only once.
                        if ( btnRevive.IsMouseDown )
                        {
                            //This and also the below is kind of ugly to have here in GameDisplay...
                            Game.Instance.ReviveBoard( board, Configuration.PermanentRandom.Next(), true );
                            btnRevive.IsMouseDown = false;
                        }
                    }
                    // The secondary keyboard board uses the FastForward bind, and ultra requires
                    // both FastForward and SuperFastForward. The tertiary board does the same with
                    // key bind indexes 43 and 71.
                    if ( board == InputHandling.Instance.BoardSecondaryKeyboard )
                    {
                        if ( InputHandling.Instance.ActiveKeyBinds[(int)KeyBind.FastForward] )
                            isSuperForwards = true;
                        if ( InputHandling.Instance.ActiveKeyBinds[(int)KeyBind.FastForward] && InputHandling.Instance.ActiveKeyBinds[(int)KeyBind.SuperFastForward] )
                            isUltraForwards = true;
                    }
                    if ( board == InputHandling.Instance.BoardTertiaryKeyboard )
                    {
                        if ( InputHandling.Instance.ActiveKeyBinds[43] )
                            isSuperForwards = true;
                        if ( InputHandling.Instance.ActiveKeyBinds[43] && InputHandling.Instance.ActiveKeyBinds[71] )
                            isUltraForwards = true;
                    }
                    // SetIsFastForwarding is called only when the wanted state differs from the
                    // last one set, so the call is not repeated while a button is held.
                    if ( isSuperForwards != board.LastSetIsFastForwarding || isUltraForwards != board.LastSetIsUltraFastForwarding )
                        board.SetIsFastForwarding( isSuperForwards, isUltraForwards, "Buttons", true );
                }

                // Claim victory and admit defeat each open a confirm popup, and IsMouseDown is
                // cleared so a single press opens one popup. The board is a local variable inside
                // the loop body, so each delegate acts on its own board.
                if ( btnClaimVictory.IsMouseDown && ( !NetworkHandling.Instance.IsNetworkPlay || board.BoardIndex == NetworkHandling.Instance.LocalPlayerNumber ) )
                {
                    ConfirmPopup.Instance.Show( Language.Current.GetValue( "ClaimVictoryText" ), delegate { board.ClaimVictoryOrDefeat( true ); }, null );
                    btnClaimVictory.IsMouseDown = false;
                }
                if ( btnAdmitDefeat.IsMouseDown && ( !NetworkHandling.Instance.IsNetworkPlay || board.BoardIndex == NetworkHandling.Instance.LocalPlayerNumber ) )
                {
                    //presently this does pause just because it's already implemented in a pausing way, but forcing you to make a decision means you don't get
                    //frenzy/etc, and also the buttons only render when paused currently.  Maybe remove the pausing guts if we do make unpaused gui stuff
                    ConfirmPopup.Instance.Show( Language.Current.GetValue( "AdmitDefeatText" ), delegate { board.ClaimVictoryOrDefeat( false ); }, null );
                    btnAdmitDefeat.IsMouseDown = false;
                }


                // The fast-forward button shows its on image only while fast-forwarding without
                // ultra. The ultra button shows its on image during ultra. Images are assigned
                // only when they change.
                if ( board.IsFastForwarding && !board.IsUltraFastForwarding )
                {
                    if ( btnFastForward.Image != imgFastForwardOn )
                        btnFastForward.Image = imgFastForwardOn;
                }
                else
                {
                    if ( btnFastForward.Image != imgFastForwardOff )
                        btnFastForward.Image = imgFastForwardOff;
                }

                if ( board.IsUltraFastForwarding )
                {
                    if ( btnUltraFastForward.Image != imgUltraFastForwardOn )
                        btnUltraFastForward.Image = imgUltraFastForwardOn;
                }
                else
                {
                    if ( btnUltraFastForward.Image != imgUltraFastForwardOff )
                        btnUltraFastForward.Image = imgUltraFastForwardOff;
                }

                if ( btnRevive.Image != imgReviveOff )
                    btnRevive.Image = imgReviveOff;
                if ( btnClaimVictory.Image != imgClaimVictoryOff )
                    btnClaimVictory.Image = imgClaimVictoryOff;
                if ( btnAdmitDefeat.Image != imgAdmitDefeatOff )
                    btnAdmitDefeat.Image = imgAdmitDefeatOff;

                // The buttons are hidden unless the game is running with no menu. isVisibleItems
                // also excludes the editors and the adventure modes.
                if ( Game.Instance.RunStatus != RunStatus.Running || Game.Instance.IsMenuShowing )
                {
                    btnFastForward.IsVisible = false;
                    btnUltraFastForward.IsVisible = false;
                    btnRevive.IsVisible = false;
                    btnClaimVictory.IsVisible = false;
                    btnAdmitDefeat.IsVisible = false;
                }
                else
                {
                    bool isVisibleItems = Game.Instance.GameMode != GameMode.LevelEditor && 
                        Game.Instance.GameMode != GameMode.ThemeEditor &&
                        Game.Instance.GameMode != GameMode.AdventureEditor &&
                        Game.Instance.GameMode != GameMode.Adventure;
                    // Fast forward is shown for Solitaire boards, or for boards with none of Zen,
                    // LightUp and Puzzle. Ultra follows it.
                    btnFastForward.IsVisible = isVisibleItems && ( board.GameStyles.Contains( GameStyle.Solitaire ) ||
                        ( !board.GameStyles.Contains( GameStyle.Zen ) && !board.GameStyles.Contains( GameStyle.LightUp ) &&
                          !board.GameStyles.Contains( GameStyle.Puzzle ) ) );
                    btnUltraFastForward.IsVisible = btnFastForward.IsVisible;
                    // Revive is shown only for a lost Puzzle board in a game with more than one
                    // board, when the players are not in a versus relationship.
                    btnRevive.IsVisible = isVisibleItems && board.IsGameOver && !board.IsVictory && Game.Instance.GameBoards.Count > 1 &&
                        ( board.PlayerRelationshipData == null || !board.PlayerRelationshipData.IsVs ) && board.GameStyles.Contains( GameStyle.Puzzle );
                    // Both need no special loss objectives. Claim victory needs no special win
                    // objectives, while admit defeat needs some, so the two are never visible
                    // together.
                    btnClaimVictory.IsVisible = isVisibleItems && !board.SpecialLossObjective.HasObjectivesOrExtraDisplayStrings && !board.SpecialWinObjective.HasObjectivesOrExtraDisplayStrings;
                    btnAdmitDefeat.IsVisible = isVisibleItems && !board.SpecialLossObjective.HasObjectivesOrExtraDisplayStrings && board.SpecialWinObjective.HasObjectivesOrExtraDisplayStrings;
                }
            }
        }


        // The bottom-right buttons stack upward from the effective height with 10-pixel gaps. A
        // 32-high next-level button sits at 736, and a completion-stats button above it at 694.
        int bottomRightButtonY = EffectiveHeight;


        #region On-create

        // The click hands off to InputHandling. The text is replaced below depending on the mode.
        if ( btnNextLevel == null )
        {
            btnNextLevel = new ZenmevelButton();
            btnNextLevel.childBounds = new Rect( 0f, 0f, 200, 32f );
            btnNextLevel.SetClickDelegate( _ => InputHandling.Instance.btnNextLevel_MouseDown() );
            btnNextLevel.SetText( Language.NextPuzzle );
            ZenmevelGUIManager.Instance.FloatingControls.Add( btnNextLevel );
        }

        #endregion On-create

        // Next level is considered only with no blocking popup, a current board, outside both
        // level editor modes, while not toggled to test, running and with no menu.
        if ( !isPopupBlockingOtherInput && Game.Instance.CurrentGameBoard != null && Game.Instance.GameMode != GameMode.LevelEditor && Game.Instance.GameMode != GameMode.LevelEditorTest &&
            ( btnToggleTest == null || !btnToggleTest.IsVisible ) && Game.Instance.RunStatus == RunStatus.Running && !Game.Instance.IsMenuShowing )
        {
            // In an adventure the button always shows: continue after a win, otherwise back to the
            // map.
            if ( Game.Instance.GameMode == GameMode.Normal && Game.Instance.CurrentAdventure != null )
            {
                if ( Game.Instance.GetIsOverallGameOver( false ) )
                {
                    if ( Game.Instance.CurrentGameBoard.IsVictory )
                        btnNextLevel.SetText( Language.ContinueAdventure );
                    else
                        btnNextLevel.SetText( Language.BackToAdventureMap );
                }
                else
                    btnNextLevel.SetText( Language.BackToAdventureMap );

                btnNextLevel.IsVisible = true;
            }
            else
            {
                // A tutorial with no next path says back to the guided tour only when a tour stage
                // is active. Otherwise the text set earlier is kept.
                if ( Game.Instance.CurrentGameBoard.IsTutorialLevel )
                {
                    if ( Game.Instance.CurrentGameBoard.NextBoardPath == "" )
                    {
                        if ( Game.Instance.GameSettings.GuidedTourStage > 0 )
                        {
                            btnNextLevel.SetText( Language.Current.GetValue( "BackToGuidedTour" ) );
                        }
                    }
                    else
                    {
                        btnNextLevel.SetText( Language.NextTutorial );
                    }
                }
                else
                    btnNextLevel.SetText( Language.NextPuzzle );

                // The condition works out to this: the button shows only after an overall win, on
                // a Puzzle or tutorial board, when there is a next board path or it is a tutorial
                // with a guided tour stage above zero.
                if ( !Game.Instance.GetIsOverallGameOver( false ) || !Game.Instance.CurrentGameBoard.IsVictory ||
                    ( !Game.Instance.CurrentGameBoard.GameStyles.Contains( GameStyle.Puzzle ) && !Game.Instance.CurrentGameBoard.IsTutorialLevel ) ||
                    ( Game.Instance.CurrentGameBoard.NextBoardPath == "" && 
                     ( ( !Game.Instance.CurrentGameBoard.IsTutorialLevel || Game.Instance.GameSettings.GuidedTourStage <= 0 ) || 
                       Game.Instance.CurrentGameBoard.NextBoardPath != "" ) 
                    ) 
                    )
                    btnNextLevel.IsVisible = false;
                else
                    btnNextLevel.IsVisible = true;
            }
        }
        else
            btnNextLevel.IsVisible = false;

        // Bounds are reassigned only when they differ. The next button is then stacked 10 pixels
        // above this one.
        if ( btnNextLevel.IsVisible )
        {
            if ( btnNextLevel.childBounds.xMax != EffectiveWidth )
                btnNextLevel.childBounds.x = EffectiveWidth - btnNextLevel.childBounds.width;
            if ( btnNextLevel.childBounds.yMax != bottomRightButtonY )
                btnNextLevel.childBounds.y = bottomRightButtonY - btnNextLevel.childBounds.height;
            bottomRightButtonY = (int)( btnNextLevel.childBounds.y - 10f );
        }

        #region On-create

        if ( btnViewCompletionStats == null )
        {
            btnViewCompletionStats = new ZenmevelButton();
            btnViewCompletionStats.childBounds = new Rect( 0f, 0f, 200, 32f );
            // The stats popup is shown only if it has already been initialized.
            btnViewCompletionStats.SetClickDelegate( delegate { if ( GameOverPopup.Instance.HasInitialized ) GameOverPopup.Instance.IsVisible = true; } );
            btnViewCompletionStats.SetText( Language.Current.GetValue( "ViewCompletionStats" ) );
            ZenmevelGUIManager.Instance.FloatingControls.Add( btnViewCompletionStats );
        }

        #endregion On-create

        // Shown after any overall game over with no menu, except in LevelEditorTest.
        if ( Game.Instance.CurrentGameBoard != null && Game.Instance.GetIsOverallGameOver( false ) && !Game.Instance.IsMenuShowing &&
            Game.Instance.GameMode != GameMode.LevelEditorTest )
            btnViewCompletionStats.IsVisible = true;
        else
            btnViewCompletionStats.IsVisible = false;

        if ( btnViewCompletionStats.IsVisible )
        {
            if ( btnViewCompletionStats.childBounds.xMax != EffectiveWidth )
                btnViewCompletionStats.childBounds.x = EffectiveWidth - btnViewCompletionStats.childBounds.width;
            if ( btnViewCompletionStats.childBounds.yMax != bottomRightButtonY )
                btnViewCompletionStats.childBounds.y = bottomRightButtonY - btnViewCompletionStats.childBounds.height;
            bottomRightButtonY = (int)( btnViewCompletionStats.childBounds.y - 10f );
        }

        // The top-right row fills leftward from the effective width. Full screen comes first with
        // a 20-pixel gap after it, and the other buttons leave 10. At 1280, full screen sits at
        // 1248 and a 110-wide restart button at 1118.
        int topRightButtonX = EffectiveWidth;

        #region On-create
        if ( imgFullScreenOff == null )
            imgFullScreenOff = Game.Instance.GetGameImage( "Buttons/FullScreenOff" );
        if ( imgFullScreenOn == null )
            imgFullScreenOn = Game.Instance.GetGameImage( "Buttons/FullScreenOn" );
        if ( btnFullScreen == null )
        {
            btnFullScreen = new ZenmevelCustomButton();
            btnFullScreen.childBounds = new Rect( 0f, 0f, 32f, 32f );
            btnFullScreen.SetClickDelegate( _ => InputHandling.Instance.btnFullScreen_MouseDown() );
            btnFullScreen.Image = imgFullScreenOff;
            ZenmevelGUIManager.Instance.FloatingControls.Add( btnFullScreen );
        }
        // The full-screen image follows Unity's Screen.fullScreen.
        if ( UnityEngine.Screen.fullScreen )
        {
            if ( btnFullScreen.Image != imgFullScreenOn )
                btnFullScreen.Image = imgFullScreenOn;
        }
        else
        {
            if ( btnFullScreen.Image != imgFullScreenOff )
                btnFullScreen.Image = imgFullScreenOff;
        }
        if ( !btnFullScreen.IsVisible )
            btnFullScreen.IsVisible = true;
        #endregion

        if ( btnFullScreen.childBounds.xMax != topRightButtonX )
            btnFullScreen.childBounds.x = topRightButtonX - btnFullScreen.childBounds.width;
        topRightButtonX = (int)( btnFullScreen.childBounds.x - 20f );

        #region On-create
        if (btnRestart == null)
        {
            btnRestart = new ZenmevelButton();
            btnRestart.childBounds = new Rect(0f, 0f, 110, 32f);
            // After a loss, restart runs at once. Otherwise a running game is paused and a confirm
            // popup is shown. Confirming restarts, and cancelling resumes if the game is paused at
            // that point.
            btnRestart.SetClickDelegate(delegate { if ( Game.Instance.CurrentGameBoard != null && Game.Instance.GetIsOverallGameOver( false ) &&
                    !Game.Instance.CurrentGameBoard.IsVictory )
                    InputHandling.Instance.btnRestart_MouseDown();
                else
                {
                    if(Game.Instance.RunStatus == RunStatus.Running)
                        Game.Instance.SetRunStatus( RunStatus.Paused, false, true );

                    ConfirmPopup.Instance.Show(Language.Current.GetValue("AreYouSureYouWantToRestart"), delegate { InputHandling.Instance.btnRestart_MouseDown(); },
                        delegate { if ( Game.Instance.RunStatus == RunStatus.Paused )
                                Game.Instance.SetRunStatus( RunStatus.Running, false, true ); }
                    );
                }
                } );
            ZenmevelGUIManager.Instance.FloatingControls.Add(btnRestart);
        }
        #endregion
        // In the level editor the button reads Reload. It is visible in either editor mode, or
        // while running, as long as a board exists and no popup blocks input.
        if(!isPopupBlockingOtherInput && Game.Instance.CurrentGameBoard != null && (Game.Instance.GameMode == GameMode.LevelEditor || Game.Instance.GameMode == GameMode.LevelEditorTest || Game.Instance.RunStatus == RunStatus.Running) )
        {
            if ( Game.Instance.GameMode == GameMode.LevelEditor )
                btnRestart.SetText( Language.Reload);
            else
                btnRestart.SetText( Language.Restart);
            btnRestart.IsVisible = true;
        }
        else
            btnRestart.IsVisible = false;
        if ( btnRestart.IsVisible )
        {
            if ( btnRestart.childBounds.xMax != topRightButtonX )
                btnRestart.childBounds.x = topRightButtonX - btnRestart.childBounds.width;
            topRightButtonX = (int)( btnRestart.childBounds.x - 10f );
        }

        #region On-create
        if (btnToggleTest == null)
        {
            btnToggleTest = new ZenmevelButton();
            btnToggleTest.childBounds = new Rect(0f, 0f, 130, 32f);
            btnToggleTest.SetClickDelegate(_ => InputHandling.Instance.btnToggleTest_MouseDown());
            ZenmevelGUIManager.Instance.FloatingControls.Add(btnToggleTest);
        }
        #endregion
        // Toggle test appears only in the two level editor modes, and its text shows which way it
        // switches.
        if ( !isPopupBlockingOtherInput && Game.Instance.CurrentGameBoard != null && ( Game.Instance.GameMode == GameMode.LevelEditor || Game.Instance.GameMode == GameMode.LevelEditorTest ) )
        {
            if ( Game.Instance.GameMode == GameMode.LevelEditor )
                btnToggleTest.SetText( Language.TestStart);
            else
                btnToggleTest.SetText( Language.TestStop);
            btnToggleTest.IsVisible = true;
        }
        else
            btnToggleTest.IsVisible = false;
        if ( btnToggleTest.IsVisible )
        {
            if ( btnToggleTest.childBounds.xMax != topRightButtonX )
                btnToggleTest.childBounds.x = topRightButtonX - btnToggleTest.childBounds.width;
            topRightButtonX = (int)( btnToggleTest.childBounds.x - 10f );
        }

        #region On-create
        if (btnInGameHelp == null)
        {
            btnInGameHelp = new ZenmevelButton();
            btnInGameHelp.childBounds = new Rect(0f, 0f, 110, 32f);
            btnInGameHelp.SetClickDelegate(_ => InputHandling.Instance.btnInGameHelp_MouseDown());
            btnInGameHelp.SetText( Language.Current.GetValue( "InGameHelp_Header" ) );
            ZenmevelGUIManager.Instance.FloatingControls.Add(btnInGameHelp);
        }
        #endregion
        // Help is shown while running or paused, except when the toggle-test button is visible.
        if ( ( Game.Instance.RunStatus == RunStatus.Running || Game.Instance.RunStatus == RunStatus.Paused ) && !btnToggleTest.IsVisible )
            btnInGameHelp.IsVisible = true;
        else
            btnInGameHelp.IsVisible = false;
        if ( btnInGameHelp.IsVisible )
        {
            if ( btnInGameHelp.childBounds.xMax != topRightButtonX )
                btnInGameHelp.childBounds.x = topRightButtonX - btnInGameHelp.childBounds.width;
            topRightButtonX = (int)( btnInGameHelp.childBounds.x - 10f );
        }

        #region On-create
        if (btnMainMenu == null)
        {
            btnMainMenu = new ZenmevelButton();
            btnMainMenu.childBounds = new Rect(0f, 0f, 110, 32f);
            btnMainMenu.SetClickDelegate(_ => InputHandling.Instance.btnMainMenu_MouseDown());
            btnMainMenu.SetText( Language.Current.GetValue( "Menu" ) );
            ZenmevelGUIManager.Instance.FloatingControls.Add(btnMainMenu);
        }
        #endregion
        // Reads Menu while running and Resume while paused or with the menu open over boards. It
        // is hidden in LevelEditorTest.
        if ( !isPopupBlockingOtherInput && Game.Instance.RunStatus == RunStatus.Running && !Game.Instance.IsMenuShowing )
        {
            btnMainMenu.SetText( Language.Current.GetValue( "Menu" ) );
            btnMainMenu.IsVisible = true;
        }
        else
        if ( !isPopupBlockingOtherInput && ( Game.Instance.RunStatus == RunStatus.Paused || ( Game.Instance.IsMenuShowing && Game.Instance.GameBoards.Count > 0 ) ) )
        {
            btnMainMenu.SetText( Language.Current.GetValue( "Resume" ) );
            btnMainMenu.IsVisible = true;
        }
        else
            btnMainMenu.IsVisible = false;
        if ( Game.Instance.GameMode == GameMode.LevelEditorTest )
            btnMainMenu.IsVisible = false;
        if ( btnMainMenu.IsVisible )
        {
            if ( btnMainMenu.childBounds.xMax != topRightButtonX )
                btnMainMenu.childBounds.x = topRightButtonX - btnMainMenu.childBounds.width;
            topRightButtonX = (int)( btnMainMenu.childBounds.x - 10f );
        }

        #region On-create
        if (btnCutsceneIndex == null)
        {
            btnCutsceneIndex = new ZenmevelButton();
            btnCutsceneIndex.childBounds = new Rect(0f, 0f, 150, 32f);
            btnCutsceneIndex.SetClickDelegate(_ => InputHandling.Instance.btnCutsceneIndex_MouseDown());
            btnCutsceneIndex.SetText( Language.Current.GetValue( "CutsceneIndex" ) );
            ZenmevelGUIManager.Instance.FloatingControls.Add(btnCutsceneIndex);
        }
        #endregion
        // The cutscene index and adventure stats buttons are visible only on the running adventure
        // map. Both are placed against the bottom-right of the effective area with 10-pixel
        // margins, even while hidden.
        if ( !isPopupBlockingOtherInput && !Game.Instance.IsMenuShowing && Game.Instance.GameMode == GameMode.Adventure && Game.Instance.RunStatus == RunStatus.Running )
            btnCutsceneIndex.IsVisible = true;
        else
            btnCutsceneIndex.IsVisible = false;
        if ( btnCutsceneIndex.childBounds.xMax != Instance.EffectiveLeft + Instance.EffectiveWidth - AdventureMapMoveStep || 
            btnCutsceneIndex.childBounds.yMax != Instance.EffectiveTop + Instance.EffectiveHeight - AdventureMapMoveStep )
        {
            btnCutsceneIndex.childBounds.x = Instance.EffectiveLeft + Instance.EffectiveWidth - AdventureMapMoveStep - btnCutsceneIndex.childBounds.width;
            btnCutsceneIndex.childBounds.y = Instance.EffectiveTop + Instance.EffectiveHeight - AdventureMapMoveStep - btnCutsceneIndex.childBounds.height;
        }

        #region On-create
        if ( btnAdventureStats == null )
        {
            btnAdventureStats = new ZenmevelButton();
            btnAdventureStats.childBounds = new Rect( 0f, 0f, 150, 32f );
            // Shows adventure statistics only in Adventure mode and only if that popup is not
            // already open. Closing it hides all windows.
            btnAdventureStats.SetClickDelegate( delegate {
                if ( Game.Instance.GameMode == GameMode.Adventure &&
                        !StatisticsPopup.Instance.IsVisible )
                {
                    StatisticsPopup.Instance.Show( Language.Current.GetValue( "StatisticsWindowTab_AdventureStats" ),
                        delegate { ZenmevelGUIManager.Instance.HideAllWindows(); }, true );
                }

            } );
            btnAdventureStats.SetText( Language.Current.GetValue( "Statistics" ) );
            ZenmevelGUIManager.Instance.FloatingControls.Add( btnAdventureStats );
        }
        #endregion

        //This is sloppy because of the lack of consistency around the sidebar padding being the adventure padding
        if ( !isPopupBlockingOtherInput && !Game.Instance.IsMenuShowing && Game.Instance.GameMode == GameMode.Adventure && Game.Instance.RunStatus == RunStatus.Running )
            btnAdventureStats.IsVisible = true;
        else
            btnAdventureStats.IsVisible = false;
        // Stats is placed 10 pixels left of the cutscene index button, on the same bottom line.
        if ( btnAdventureStats.childBounds.xMax != btnCutsceneIndex.childBounds.xMin - 10f || 
            btnAdventureStats.childBounds.yMax != Instance.EffectiveTop + Instance.EffectiveHeight - AdventureMapMoveStep )
        {
            btnAdventureStats.childBounds.x = btnCutsceneIndex.childBounds.xMin - 10f - btnAdventureStats.childBounds.width;
            btnAdventureStats.childBounds.y = Instance.EffectiveTop + Instance.EffectiveHeight - AdventureMapMoveStep - btnAdventureStats.childBounds.height;
        }

        // sidebarOffset is reused here as the bottom baseline, 5 pixels above the effective
        // bottom.
        sidebarOffset = EffectiveHeight - 5;
        // With no menu showing this stays at 10000, so the bottom-button rows never wrap.
        int programVersionWidth = 10000;
        if ( Game.Instance.IsMenuShowing )
        {
            string programVersion = Game.GameVersionString;
            // The tag is DEV when AutoMuteSound is on, otherwise BETA for beta builds, otherwise
            // empty.
            string generalTag = Game.Instance.GameSettings.AutoMuteSound ? "DEV" : Game.IsBeta ? "BETA" : "";
            if ( Game.Instance.IsTrialModeEffective )
                programVersion += " " + Language.TrialMode;
            ZenmevelSize programVersionSize = renderer.MeasureGUIText( programVersion, FontType.LightSmall, 1 );
            ZenmevelSize generalTagSize = renderer.MeasureGUIText( generalTag, FontType.BlackNormal, 1 );

            // The version text is right-aligned 5 pixels from the effective edge. The wrap limit
            // for the bottom buttons is set further left by twice the tag width plus padding, and
            // the tag is drawn 30 pixels left of that limit.
            programVersionWidth = EffectiveLeft + EffectiveWidth - programVersionSize.Width - 5 - generalTagSize.Width*2 - 5;
            renderer.DrawGUITextBordered( generalTag,
                programVersionWidth - 30,
                sidebarOffset + EffectiveTop - generalTagSize.Height,
                1000, 1000, ColorMath.AlmostWhite, ColorMath.RoyalBlue, FontType.BlackNormal, false );

            renderer.DrawGUITextBordered( programVersion,
                EffectiveLeft + EffectiveWidth - programVersionSize.Width - 5,
                sidebarOffset + EffectiveTop - programVersionSize.Height,
                1000, 1000, ColorMath.AlmostWhite, ColorMath.RoyalBlue, FontType.LightSmall, false );

        }

        #region On-create
        // Back-to-tour sits fixed at 10,10 and is not part of the bottom rows. It shows on the
        // menu during an active tour stage when no window or popup is open.
        if (btnBackToTour == null)
        {
            btnBackToTour = new ZenmevelButton();
            btnBackToTour.GUIFontType = FontType.BlackSemiSmall;
            btnBackToTour.DoesFontIncludeCorners = true;
            btnBackToTour.FontBorderOffset = 2;
            btnBackToTour.TextOffset.Y = 2;
            btnBackToTour.TextBorderColor = ColorMath.RoyalBlue;
            btnBackToTour.Style = MainCameraLogic.Instance.CurrentSkin.customStyles[STYLE_FREESTANDING_SMALL_BUTTON]; //freestanding smallish height
            btnBackToTour.childBounds = new Rect(10, 10f, 134, 44f);
            btnBackToTour.SetText( Language.Current.GetValue("BackToGuidedTour") );
            btnBackToTour.SetClickDelegate(delegate { if ( Game.Instance.GameSettings.GuidedTourStage > 0 )
                {
                        ZenmevelGUIManager.Instance.HideAllWindows();
                        ZenmevelGUIManager.Instance.ShowWindow( GuidedTourWindow.Instance );
                }
                 });
            ZenmevelGUIManager.Instance.FloatingControls.Add(btnBackToTour);
        }
        #endregion btnBackToTour
        if ( Game.Instance.GameSettings.GuidedTourStage > 0 && !GuidedTourWindow.Instance.IsVisible && !isPopupBlockingOtherInput && !ZenmevelGUIManager.Instance.GetHasOpenWindow( true, false, false ) && Game.Instance.IsMenuShowing )
            btnBackToTour.IsVisible = true;
        else
            btnBackToTour.IsVisible = false;

        #region On-create
        //the buttonpalette "BUTTON" - menu, menu, menu
        if (btnQuit == null)
        {
            // The bottom buttons are added to bottomButtons in creation order, from quit to
            // license key, and that is their left-to-right order in each row.
            btnQuit = new ZenmevelButton();
            btnQuit.GUIFontType = FontType.BlackSemiSmall;
            btnQuit.DoesFontIncludeCorners = true;
            btnQuit.FontBorderOffset = 2;
            btnQuit.TextOffset.Y = 2;
            btnQuit.TextBorderColor = ColorMath.RoyalBlue;
            btnQuit.Style = MainCameraLogic.Instance.CurrentSkin.customStyles[STYLE_FREESTANDING_SMALL_BUTTON]; //freestanding smallish height
            btnQuit.childBounds = new Rect(5, 0f, 134, 44f);
            btnQuit.SetText( Language.Current.GetValue("MainMenuQuit") );
            btnQuit.SetClickDelegate(_ => InputHandling.Instance.btnQuit_MouseDown());
            ZenmevelGUIManager.Instance.FloatingControls.Add(btnQuit);
            bottomButtons.Add( btnQuit );
        }
        #endregion
        // Quit shows whenever the menu is showing, even with popups or windows open.
        if(Game.Instance.IsMenuShowing)
            btnQuit.IsVisible = true;
        else
            btnQuit.IsVisible = false;

        #region On-create
        if (btnSettings == null)
        {
            btnSettings = new ZenmevelButton();
            btnSettings.GUIFontType = FontType.BlackSemiSmall;
            btnSettings.DoesFontIncludeCorners = true;
            btnSettings.FontBorderOffset = 2;
            btnSettings.TextOffset.Y = 2;
            btnSettings.TextBorderColor = ColorMath.RoyalBlue;
            btnSettings.Style = MainCameraLogic.Instance.CurrentSkin.customStyles[STYLE_FREESTANDING_SMALL_BUTTON]; //freestanding smallish height
            btnSettings.childBounds = new Rect(5, 0f, 134, 44f);
            btnSettings.SetText( Language.Current.GetValue("MainMenuSettings") );
            btnSettings.SetClickDelegate(_ => InputHandling.Instance.btnSettings_MouseDown());
            ZenmevelGUIManager.Instance.FloatingControls.Add(btnSettings);
            bottomButtons.Add( btnSettings );
        }
        #endregion
        // Settings, players, stats, credits and what's new all require no blocking popup, no open
        // window by GetHasOpenWindow with the arguments each passes, and the menu showing.
        if ( !isPopupBlockingOtherInput && !ZenmevelGUIManager.Instance.GetHasOpenWindow( true, false, false ) && Game.Instance.IsMenuShowing )
            btnSettings.IsVisible = true;
        else
            btnSettings.IsVisible = false;

        #region On-create
        if (btnNumberOfPlayers == null)
        {
            btnNumberOfPlayers = new ZenmevelButton();
            btnNumberOfPlayers.GUIFontType = FontType.BlackSemiSmall;
            btnNumberOfPlayers.DoesFontIncludeCorners = true;
            btnNumberOfPlayers.FontBorderOffset = 2;
            btnNumberOfPlayers.TextOffset.Y = 2;
            btnNumberOfPlayers.TextBorderColor = ColorMath.RoyalBlue;
            btnNumberOfPlayers.Style = MainCameraLogic.Instance.CurrentSkin.customStyles[STYLE_FREESTANDING_SMALL_BUTTON]; //freestanding smallish height
            btnNumberOfPlayers.childBounds = new Rect(5, 0f, 134, 44f);
            btnNumberOfPlayers.SetMouseoverDelegate( delegate() {
                ZenmevelGUIManager.Instance.AddToolTipLine( Language.MainMenuPlayersTooltip );
            } );
            // Opens player preferences with one-player mode not forced. When done, it returns to
            // the current window.
            btnNumberOfPlayers.SetClickDelegate( delegate {
                if ( !PlayerPreferencesMenu.Instance.IsVisible )
                {
                    PlayerPreferencesMenu.Instance.ForceOnlyOnePlayer = false;
                    PlayerPreferencesMenu.Instance.ShowAndReturnToCurrentWindowWhenDone();
                }
                } );
            ZenmevelGUIManager.Instance.FloatingControls.Add(btnNumberOfPlayers);
            bottomButtons.Add( btnNumberOfPlayers );
        }
        #endregion
        if (!isPopupBlockingOtherInput && !ZenmevelGUIManager.Instance.GetHasOpenWindow( true, false, false ) && Game.Instance.IsMenuShowing)
        {
            btnNumberOfPlayers.IsVisible = true;
            // The text reflects network play first, then the number of local players.
            if ( NetworkHandling.Instance.IsNetworkPlay )
                btnNumberOfPlayers.SetText( Language.MainMenuPlayers2Network );
            else if ( Game.Instance.NumberLocalPlayers == 1 )
                btnNumberOfPlayers.SetText( Language.MainMenuPlayers1 );
            else
                btnNumberOfPlayers.SetText( Language.MainMenuPlayers2Local );
        }
        else
            btnNumberOfPlayers.IsVisible = false;

        #region On-create
        if (btnStats == null)
        {
            btnStats = new ZenmevelButton();
            btnStats.GUIFontType = FontType.BlackSemiSmall;
            btnStats.DoesFontIncludeCorners = true;
            btnStats.FontBorderOffset = 2;
            btnStats.TextOffset.Y = 2;
            btnStats.TextBorderColor = ColorMath.RoyalBlue;
            btnStats.Style = MainCameraLogic.Instance.CurrentSkin.customStyles[STYLE_FREESTANDING_SMALL_BUTTON]; //freestanding smallish height
            btnStats.childBounds = new Rect(5, 0f, 134, 44f);
            btnStats.SetClickDelegate( delegate { if ( !StatisticsPopup.Instance.IsVisible )
                {
                        ZenmevelGUIManager.Instance.HideAllWindows();
                        StatisticsPopup.Instance.Show( Language.Current.GetValue( "HighScores" ), null, false ); } } );
            btnStats.SetText( Language.Current.GetValue("HighScores") );
            ZenmevelGUIManager.Instance.FloatingControls.Add(btnStats);
            bottomButtons.Add( btnStats );
        }
        #endregion
        if ( !isPopupBlockingOtherInput && !ZenmevelGUIManager.Instance.GetHasOpenWindow( true, false, true ) && Game.Instance.IsMenuShowing )
            btnStats.IsVisible = true;
        else
            btnStats.IsVisible = false;

        #region On-create
        if (btnCredits == null)
        {
            btnCredits = new ZenmevelButton();
            btnCredits.GUIFontType = FontType.BlackSemiSmall;
            btnCredits.DoesFontIncludeCorners = true;
            btnCredits.FontBorderOffset = 2;
            btnCredits.TextOffset.Y = 2;
            btnCredits.TextBorderColor = ColorMath.RoyalBlue;
            btnCredits.Style = MainCameraLogic.Instance.CurrentSkin.customStyles[STYLE_FREESTANDING_SMALL_BUTTON]; //freestanding smallish height
            btnCredits.childBounds = new Rect(5, 0f, 134, 44f);
            btnCredits.SetClickDelegate(delegate
            {
                // If a credits scene exists, the visible windows are saved, a callback to restore
                // them when the scene ends is set, all windows are hidden, and the scene is
                // started.
                Scene.ResetInstanceCollections();
                if(Scene.DefaultCreditsScene != null)
                {
                    ZenmevelGUIManager.Instance.PushCurrentVisibleWindowSet();
                    Scene.DefaultCreditsScene.CallOnEndDelegate = _ => ZenmevelGUIManager.Instance.PopAndShowLastPushedWindowSet();
                    ZenmevelGUIManager.Instance.HideAllWindows();
                    Scene.DefaultCreditsScene.Start(false);
                    Scene.DefaultCreditsScene.IgnoreNextTriggerNextSegment = true;
                }
            });
            btnCredits.SetText( Language.Current.GetValue("Credits") );
            ZenmevelGUIManager.Instance.FloatingControls.Add(btnCredits);
            bottomButtons.Add( btnCredits );
        }
        #endregion
        if (!isPopupBlockingOtherInput && !ZenmevelGUIManager.Instance.GetHasOpenWindow( true, false, true ) && Game.Instance.IsMenuShowing )
            btnCredits.IsVisible = true;
        else
            btnCredits.IsVisible = false;

        #region On-create
        if ( btnWhatsNew == null )
        {
            btnWhatsNew = new ZenmevelButton();
            btnWhatsNew.GUIFontType = FontType.BlackSemiSmall;
            btnWhatsNew.DoesFontIncludeCorners = true;
            btnWhatsNew.FontBorderOffset = 2;
            btnWhatsNew.TextOffset.Y = 2;
            btnWhatsNew.TextBorderColor = ColorMath.RoyalBlue;
            btnWhatsNew.Style = MainCameraLogic.Instance.CurrentSkin.customStyles[STYLE_FREESTANDING_SMALL_BUTTON]; //freestanding smallish height
            btnWhatsNew.childBounds = new Rect( 5, 0f, 134, 44f );
            btnWhatsNew.SetClickDelegate( delegate
            {
                WhatsNew.Instance.IsVisible = true;
            } );
            btnWhatsNew.SetText( Language.Current.GetValue( "WhatsNew" ) );
            ZenmevelGUIManager.Instance.FloatingControls.Add( btnWhatsNew );
            bottomButtons.Add( btnWhatsNew );
        }
        #endregion
        if ( !isPopupBlockingOtherInput && !ZenmevelGUIManager.Instance.GetHasOpenWindow( true, false, true ) && Game.Instance.IsMenuShowing )
            btnWhatsNew.IsVisible = true;
        else
            btnWhatsNew.IsVisible = false;

        #region On-create
        if (btnLicenseKey == null)
        {
            btnLicenseKey = new ZenmevelButton();
            btnLicenseKey.GUIFontType = FontType.BlackSemiSmall;
            btnLicenseKey.DoesFontIncludeCorners = true;
            btnLicenseKey.FontBorderOffset = 2;
            btnLicenseKey.TextOffset.Y = 2;
            btnLicenseKey.TextBorderColor = ColorMath.RoyalBlue;
            btnLicenseKey.Style = MainCameraLogic.Instance.CurrentSkin.customStyles[STYLE_FREESTANDING_SMALL_BUTTON]; //freestanding smallish height
            btnLicenseKey.childBounds = new Rect(5, 0f, 134, 44f);
            btnLicenseKey.SetText( Language.Current.GetValue("MainMenuLicenseKey") );
            btnLicenseKey.SetClickDelegate(_ => InputHandling.Instance.btnLicenseKey_MouseDown());
            ZenmevelGUIManager.Instance.FloatingControls.Add(btnLicenseKey);
            bottomButtons.Add( btnLicenseKey );
        }
        #endregion
        // The license key button shows on the menu only in local trial mode.
        if ( Game.Instance.IsMenuShowing && Game.Instance.IsTrialModeLocal )
            btnLicenseKey.IsVisible = true;
        else
            btnLicenseKey.IsVisible = false;

        // The lowest row is placed one quit-button height above the baseline: 768 minus 5 minus 44
        // gives 719. Each button advances X by its width plus 10. A row wraps upward by height
        // plus 10 once the next button plus 10 would reach programVersionWidth. With a limit of
        // 900, six 134-wide buttons fit before the seventh wraps.
        bottomButtonMinY = Mathf.RoundToInt( sidebarOffset - btnQuit.childBounds.height );
        int bottomButtonX = 5;
        foreach ( ZenmevelButton button in bottomButtons )
        {
            if ( !button.IsVisible )
                continue;

            if ( bottomButtonX + button.childBounds.width + 10 >= programVersionWidth )
            {
                bottomButtonX = 5;
                bottomButtonMinY -= Mathf.RoundToInt( button.childBounds.height + 10 );
            }
            button.childBounds.y = bottomButtonMinY;
            button.childBounds.x = bottomButtonX;
            bottomButtonX += (int)button.childBounds.width + 10;
        }

        // Style buttons are hidden outside Normal and LevelEditorTest, or with no board, since the
        // HUD that shows them did not run.
        if ( btnGameStyles != null && ( ( Game.Instance.GameMode != GameMode.Normal && Game.Instance.GameMode != GameMode.LevelEditorTest ) || Game.Instance.CurrentGameBoard == null ) )
        {
            foreach ( ZenmevelCustomButton btn in btnGameStyles )
                btn.IsVisible = false;
        }

        #region Item and/or Boss Info Rendering
        // Local messages are listed from 10,40 downward, each spaced by its height plus 10. A line
        // gets a 10-second expiry the first time it is seen here. Expired lines stay in the list
        // but are not drawn.
        int gridX = AdventureMapMoveStep;
        int gridY = 40;

        // The current time is captured once, so every line in this pass is compared against the
        // same moment.
        DateTime dtNow = DateTime.Now;
        foreach ( TextLine line in ZenmevelGUIManager.Instance.LocalMessages )
        {
            if ( line.IsNew )
                line.IsNew = false;

            if ( !line.IsDisplayUntilSet )
            {
                line.DisplayUntil = DateTime.Now.AddSeconds( 10 );
                line.IsDisplayUntilSet = true;
            }

            if ( line.DisplayUntil >= dtNow )
            {
                line.Render( gridX, gridY );

                gridY += line.TextSize.Height + AdventureMapMoveStep;
            }
        }

        #endregion

        #region Skipping Steam notice, since that needs to be above the program version now


        int skipSteamYStart = 30;
        if ( Game.Instance.IsMenuShowing )
        {
            skipSteamYStart += 50;

            #region On-create
            // The multiplayer button shows the network status message when there is one. Clicking
            // it asks for confirmation before disconnecting.
            if ( btnMultiplayer == null )
            {
                btnMultiplayer = new ZenmevelButton();
                btnMultiplayer.childBounds = new Rect( 5, 0f, 500, 24f );
                btnMultiplayer.SetClickDelegate( delegate
                {
                    ConfirmPopup.Instance.Show( Language.Current.GetValue( "AreYouSureYouWantToDisconnect" ), delegate {
                        NetworkHandling.Instance.DisconnectNetworking( NetworkDisonnectionPopupType.WeDisonnectedIntentionally ); }, null );
                } );
                ZenmevelGUIManager.Instance.FloatingControls.Add( btnMultiplayer );
            }
            #endregion

            if ( !isPopupBlockingOtherInput && Game.Instance.IsMenuShowing && !FindInternetGames.Instance.IsVisible )
            {
                string networkTextToShow = NetworkHandling.Instance.GetNetworkStatusMessage();
                if ( networkTextToShow != "" )
                {
                    skipSteamYStart += 35;
                    btnMultiplayer.SetText( networkTextToShow );
                    btnMultiplayer.IsVisible = true;
                }
                else
                    btnMultiplayer.IsVisible = false;
            }
            else
                btnMultiplayer.IsVisible = false;

            // Stacked above the bottom rows by its height plus 5, at x = 5.
            if ( btnMultiplayer.IsVisible )
            {
                bottomButtonMinY -= Mathf.RoundToInt( btnMultiplayer.childBounds.height + 5 );
                btnMultiplayer.childBounds.y = bottomButtonMinY;
                if ( btnMultiplayer.childBounds.x != 5 )
                    btnMultiplayer.childBounds.x = 5;
            }

            #region On-create
            if (btnUpdates == null)
            {
                btnUpdates = new ZenmevelButton();
                btnUpdates.childBounds = new Rect(5, 0f, 300, 24f);
                btnUpdates.SetClickDelegate( delegate {
                    UpdaterLaunchWindow.Instance.IsVisible = true;
                } );
                ZenmevelGUIManager.Instance.FloatingControls.Add(btnUpdates);
            }
            #endregion
            // The updates button appears only when the multiplayer button is hidden, updates were
            // found and none are downloaded yet. The official and beta counts are each added to
            // the text only when nonzero.
            if ( !isPopupBlockingOtherInput && !btnMultiplayer.IsVisible && Game.Instance.IsMenuShowing && ( Game.Instance.OfficialUpdates.Count > 0 || Game.Instance.BetaUpdates.Count > 0 ) && Game.Instance.DownloadedUpdates.Count == 0 )
            {
                skipSteamYStart += 35;
                btnUpdates.SetText(Language.FoundUpdates + (Game.Instance.OfficialUpdates.Count > 0 ? (Game.Instance.OfficialUpdates.Count + Language.Official) : "") + (Game.Instance.BetaUpdates.Count > 0 ? (Game.Instance.BetaUpdates.Count + Language.Beta) : ""));
                btnUpdates.IsVisible = true;
            }
            else
                btnUpdates.IsVisible = false;

            if ( btnUpdates.IsVisible )
            {
                bottomButtonMinY -= Mathf.RoundToInt( btnUpdates.childBounds.height + 5 );
                btnUpdates.childBounds.y = bottomButtonMinY;
                if ( btnUpdates.childBounds.x != 5 )
                    btnUpdates.childBounds.x = 5;
            }
        }
        else
        {
            // Outside the menu both are hidden if they have been created.
            if ( btnMultiplayer != null )
                btnMultiplayer.IsVisible = false;
            if ( btnUpdates != null )
                btnUpdates.IsVisible = false;
        }

        #endregion Skipping Steam notice
        #endregion Buttons on the left
    }
    #region Debug Output
    /// <summary>
    /// Shows DebugText. With debug output on, loop timings, stream counts, directories, mode and
    /// per-board command stats are appended. A speed line is added when the speed is nonzero, and a
    /// cycles-to-authorize line when offline. The text is drawn 10 pixels in from the window
    /// corner.
    /// </summary>
    public void DrawDebugText()
    {
        string toShow = DebugText;
        if ( DebugOutputOn )
        {
            toShow += Environment.NewLine + Environment.NewLine +
                "Last Process MS: " + GameLoop.Instance.LastSimCycleMS + Environment.NewLine +
                "Last Turn Avg Process MS: " + GameLoop.Instance.AvgTurnSimCycleMS + Environment.NewLine +
                "Max Process MS: " + GameLoop.Instance.MaxSimCycleMS + Environment.NewLine +
                Environment.NewLine +
                "Last Turn MS: " + GameLoop.Instance.LastTurnMS + Environment.NewLine +
                "Max Turn MS: " + GameLoop.Instance.MaxTurnMS + Environment.NewLine +
                "Rendered Streams: " + ( Game.Instance.CurrentGameBoard != null ? Game.Instance.CurrentGameBoard.Streams.Count : 0 ) + Environment.NewLine +
                "Rendered Stream Trails: " + ( Game.Instance.CurrentGameBoard != null ? Game.Instance.CurrentGameBoard.StreamTrails.Count : 0 ) + Environment.NewLine +
                "Configuration.CurrentBaseDirectory: " + Configuration.CurrentBaseDirectory  + Environment.NewLine +
                "Configuration.CurrentDirectory: " + Configuration.CurrentDirectory + Environment.NewLine +
                "Mode / RunStatus: " + Game.Instance.GameMode  + " / " + Game.Instance.RunStatus;
            foreach ( GameBoard board in Game.Instance.GameBoards )
            {
                toShow +=  Environment.NewLine + "---- BOARD" + board.BoardIndex + " ----" +
				     Environment.NewLine+ "ExecutedCommandCount: " + board.ExecutedCommandCount +
				     Environment.NewLine+ "QueuedGameCommandCount: " + board.GetQueuedGameCommands().Count +
				     Environment.NewLine+ "GameCycle: " + board.GameCycle +
                     Environment.NewLine + "Board Status: " + ( board.BoardIndex == NetworkHandling.Instance.LocalPlayerNumber ? "LOCAL " : "" ) +
                     ( board == InputHandling.Instance.BoardMouse ? "MOUSE " : "" ) +
                     ( board == InputHandling.Instance.BoardMouse ? "KEYBOARD " : "" );
            }
        }
        // A positive speed gets a leading plus sign, so 2 shows as "+2" and -1 as "-1".
        if ( GameLoop.Instance.GameSpeed != 0 )
        {
            toShow += Environment.NewLine + Environment.NewLine +
            ( GameLoop.Instance.GameSpeed > 0 ? "+" : "" ) + GameLoop.Instance.GameSpeed + Language.Speed;
        }

        if ( Game.Instance.CurrentGameBoard != null && !NetworkHandling.Instance.IsNetworkPlay )
        {
            if ( Game.Instance.CurrentGameBoard.MustAuthorizeCycleCount > 0 )
            {
                toShow += Environment.NewLine + Environment.NewLine +
                Game.Instance.CurrentGameBoard.MustAuthorizeCycleCount
                + Language.AuthorizeCycles;
            }
        }
        if ( toShow != "" )
        {
            renderer.DrawGUITextBordered( toShow,
                AdventureMapMoveStep, AdventureMapMoveStep,
                ActualWidth - AdventureMapMoveStep,
                ActualHeight - AdventureMapMoveStep,
                ColorMath.AlmostWhite,
                ColorMath.DarkBlue,
                FontType.LightSmall, false );
        }
    }
    #endregion
    /// <summary>
    /// Right-aligned without the offset border. It measures with 1, draws 1 pixel in, and moves Y
    /// down by the text height.
    /// </summary>
    private void RenderGUIHUDTextLineAlwaysWithoutCornersOrOffset( string Text, FontType Type, Color C1, Color C2, ref int Y )
    {
        ZenmevelSize size = renderer.MeasureGUIText( Text, Type, 1 );

        renderer.DrawGUITextBordered( Text, EffectiveLeft + GetGUIHUDXOffset( size.Width, 0 ) + 1, EffectiveTop + Y + 1, 1000, 1000, C1, C2, Type, false );

        Y = Y + size.Height;
    }
    /// <summary>
    /// The board prefix is added only when there is more than one board. With one board the text is
    /// unchanged.
    /// </summary>
    private void RenderGUIHUDTextLineForBoard( bool IsFirstBoard, string Text, FontType Type, Color C1, Color C2, ref int Y )
    {
        if ( Game.Instance.GameBoards.Count > 1 )
        {
            if ( IsFirstBoard )
                Text = Language.Board1 + Text;
            else
                Text = Language.Board2 + Text;
        }
        RenderGUIHUDTextLine( Text, Type, C1, C2, ref Y );
    }
    /// <summary>
    /// Measures with 2 and draws 2 pixels in at the HUD column. Corners are requested for every
    /// font except BlackNormal. Y moves down by the measured height.
    /// </summary>
    private void RenderGUIHUDTextLine( string Text, FontType Type, Color C1, Color C2, ref int Y )
    {
        ZenmevelSize size = renderer.MeasureGUIText( Text, Type, 2 );

        renderer.DrawGUITextBorderedOffset( Text, EffectiveLeft + GetGUIHUDXOffset( size.Width, 0 ) + 2, EffectiveTop + Y + 2, 1000, 1000, C1, C2, Type, Type != FontType.BlackNormal, 2 );

        Y = Y + size.Height;
    }
    /// <summary>
    /// Same as above, but the text is measured with a width limit, so it can wrap onto several
    /// lines and advance Y further.
    /// </summary>
    private void RenderGUIHUDTextLine( string Text, FontType Type, Color C1, Color C2, ref int Y, int MaxWidth )
    {
        ZenmevelSize size = renderer.MeasureGUIText( Text, MaxWidth, Type, 2 );

        renderer.DrawGUITextBorderedOffset( Text, EffectiveLeft + GetGUIHUDXOffset( size.Width, 0 ) + 2, EffectiveTop + Y + 2, 1000, 1000, C1, C2, Type, Type != FontType.BlackNormal, 2 );

        Y = Y + size.Height;
    }

    /// <summary>
    /// When SkipActualRender is true it only measures and advances Y, which keeps later HUD lines
    /// in place while a line blinks off.
    /// </summary>
    private void RenderGUIHUDTextLine( string Text, FontType Type, Color C1, Color C2, ref int Y, bool SkipActualRender )
    {
        ZenmevelSize size = renderer.MeasureGUIText( Text, Type, 2 );

        if ( !SkipActualRender )
            renderer.DrawGUITextBorderedOffset( Text, EffectiveLeft + GetGUIHUDXOffset( size.Width, 0 ) + 2, EffectiveTop + Y + 2, 1000, 1000, C1, C2, Type, Type != FontType.BlackNormal, 2 );

        Y = Y + size.Height;
    }
    #region Color
    /// <summary>
    /// True only for a single running board with a current board and no menu. In that case the HUD
    /// sits beside the board instead of at the right edge.
    /// </summary>
    private bool GetIsAlignedToSingleBoard()
    {
        return ( Game.Instance.CurrentGameBoard != null && Game.Instance.GameBoards.Count == 1 &&
                Game.Instance.RunStatus == RunStatus.Running && !Game.Instance.IsMenuShowing );
    }
    /// <summary>
    /// Aligned, the column starts 50 pixels right of the board's right edge, plus the left-align
    /// addition: a board at 240 that is 564 wide gives 854. Otherwise text is right-aligned 10
    /// pixels from the effective right edge: 100-wide text in 1280 gives 1170.
    /// </summary>
    private int GetGUIHUDXOffset( int WidthToSubtractOnRightAlign, int WidthToAddOnLeftAlign )
    {
        int toReturn;
        if ( GetIsAlignedToSingleBoard() )
            toReturn = Game.Instance.CurrentGameBoard.LocationX + Game.Instance.CurrentGameBoard.EffectiveDisplayPixelWidth + 50
                + WidthToAddOnLeftAlign;
        else
            toReturn = EffectiveWidth - AdventureMapMoveStep - WidthToSubtractOnRightAlign;
        //right align                           left align is no width adjustment
        return toReturn;
    }
    #endregion
    #region Renderer shortcuts
    //these will be the same as the scaled value in VerticalLine and HorizontalLine
    public void RenderZenmevelRectangle( int X, int Y, int Width, int Height, float HalfLineWidth, Color Color )
    {
        // A zero X or Y is moved to 1 before the four edges are drawn, so a frame at 0 with width
        // 800 spans 1 to 801.
        if ( X == 0 )
            X = 1;
        if ( Y == 0 )
            Y = 1;
        renderer.DrawLineHorizontal( X, X + Width, Y, HalfLineWidth, Color );
        renderer.DrawLineHorizontal( X, X + Width, Y + Height, HalfLineWidth, Color );
        renderer.DrawLineVertical( X, Y, Y + Height, HalfLineWidth, Color );
        renderer.DrawLineVertical( X + Width, Y, Y + Height, HalfLineWidth, Color );
    }
    //these will be the same as the scaled value in VerticalLine and HorizontalLine
    public void RenderZenmevelRectangle( ZenmevelRectangle ZenmevelRectangle, float HalfLineWidth, Color Color )
    {
        // Same nudge and four edges as the integer overload, read from the rectangle's fields.
        if ( ZenmevelRectangle.X == 0 )
            ZenmevelRectangle.X = 1;
        if ( ZenmevelRectangle.Y == 0 )
            ZenmevelRectangle.Y = 1;
        renderer.DrawLineHorizontal( ZenmevelRectangle.X, ZenmevelRectangle.X + ZenmevelRectangle.Width, ZenmevelRectangle.Y, HalfLineWidth, Color );
        renderer.DrawLineHorizontal( ZenmevelRectangle.X, ZenmevelRectangle.X + ZenmevelRectangle.Width, ZenmevelRectangle.Y + ZenmevelRectangle.Height, HalfLineWidth, Color );
        renderer.DrawLineVertical( ZenmevelRectangle.X, ZenmevelRectangle.Y, ZenmevelRectangle.Y + ZenmevelRectangle.Height, HalfLineWidth, Color );
        renderer.DrawLineVertical( ZenmevelRectangle.X + ZenmevelRectangle.Width, ZenmevelRectangle.Y, ZenmevelRectangle.Y + ZenmevelRectangle.Height, HalfLineWidth, Color );
    }
    #endregion
    #region Popups
    /// <summary>
    /// A visible popup is hidden before its text is replaced and shown again. A null or empty
    /// header falls back to the GeneralNotice text.
    /// </summary>
    public void ShowExternalPopup(string Header, string Text)
    {
        if(Popup.Instance.IsVisible)
            Popup.Instance.IsVisible = false;

        if (Header != null && Header != "")
            Popup.Instance.ToolbarText = Header;
        else
            Popup.Instance.ToolbarText = Language.Current.GetValue("GeneralNotice");
        Popup.Instance.Content = Text;
        Popup.Instance.IsVisible = true;
    }
    /// <summary>
    /// Follows the same hide, fill and show steps as ShowExternalPopup, with the same header
    /// fallback.
    /// </summary>
    public void ShowInternalPopup(string Header, string Text)
    {
        if (Popup.Instance.IsVisible)
            Popup.Instance.IsVisible = false;

        if (Header != null && Header != "")
            Popup.Instance.ToolbarText = Header;
        else
            Popup.Instance.ToolbarText = Language.Current.GetValue("GeneralNotice");
        Popup.Instance.Content = Text;
        Popup.Instance.IsVisible = true;
    }
    #endregion Popups
    /// <summary>
    /// Runs only when the window size changed. Orthographic size becomes half the pixel height, so
    /// one world unit equals one pixel, and the camera is centered on the pixel area. At 1280x768
    /// that is size 384 at 640,384,-1. The audio objects are moved to the same position.
    /// </summary>
    public void SetOrthographicPerfect()
    {
        if ( LastWidth != ActualWidth || LastHeight != ActualHeight )
        {
            LastWidth = ActualWidth;
            LastHeight = ActualHeight;

            Game.Instance.MainCameraCamera.orthographicSize = Game.Instance.MainCameraCamera.pixelHeight / 2f;
            Vector3 pos = new Vector3( Game.Instance.MainCameraCamera.pixelWidth / 2f, Game.Instance.MainCameraCamera.pixelHeight / 2f, -1f );
            Game.Instance.MainCameraCamera.transform.position = pos;

            if ( Game.Instance.audioObj != null )
                Game.Instance.audioObj.transform.position = pos;
            foreach ( GameObject audioSource in Game.Instance.audioObjects )
                audioSource.transform.position = pos;
        }
    }
}
