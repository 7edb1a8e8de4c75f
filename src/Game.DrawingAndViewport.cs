/*
 * Runs the per-frame draw pass, registers mouse zones that last one frame, builds the debug
 * overlay, and keeps the viewport and zoom state for the Game class. DrawGame starts each frame by
 * disabling and clearing the previous frame's mouse zones and mouse-up listeners, so every
 * clickable area must be registered again while drawing. The viewport keeps a float centre
 * (viewportCenterXActual/YActual) as its source value. RecalculateViewport derives the rounded
 * centre, the size from zoom and the top-left rectangle from that centre, and the viewport getters
 * read those results. Zoom changes go through SetZoomInner, which clamps and then recalculates;
 * SetZoomWithSpeed and CheckZoom decide when and by how much it is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Linq;
using UnityEngine;
using System.Security;

public partial class Game
{
#region Draw

    public void DrawGame()
    {
        // Each zone is disabled before the list is cleared, so handlers registered last frame stop
        // responding. The AddMouseZone_ThisFrameOnly overloads enable new zones, and this step is
        // what turns them off again.
        int Count = MouseZones_ThisFrameOnly.Count;
        for ( int Index = 0; Index < Count; Index++ )
            MouseZones_ThisFrameOnly[ Index ].Disable();

        this.MouseZones_ThisFrameOnly.Clear();
        // Blocking zones are only cleared and not disabled, because
        // AddMouseBlockingZone_ThisFrameOnly never enables them.
        this.MouseBlockingZones_ThisFrameOnly.Clear();
        Count = MouseUpListeners_ThisFrameOnly.Count;
        for ( int Index = 0; Index < Count; Index++ )
            this.MouseUpListeners_ThisFrameOnly[Index].Disable();

        this.MouseUpListeners_ThisFrameOnly.Clear();
        // While assets are still loading, the frame only syncs cross-chunk render variables and
        // returns without drawing. The success counter is not reset while items remain, so the
        // gate opens on the 31st frame that sees RemainingItems at zero. That frame still returns;
        // drawing starts on the next one.
        if ( WaitUntilAllAssetsAreLoadedBeforeTryingToDraw &&
            !IsCrossChunkEffectExit )
        {
            CrossChunkEffect.SetRenderVariablesFromLastCrossChunkEffect();
            if ( Instance.RemainingItems == 0 )
            {
                WaitUntilAllAssetsAreLoadedBeforeTryingToDrawSuccessCount++;
                if ( WaitUntilAllAssetsAreLoadedBeforeTryingToDrawSuccessCount > 30 )
                {
                    WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = false;
                    WaitUntilAllAssetsAreLoadedBeforeTryingToDrawSuccessCount = 0;
                }
            }
            return;
        }

        // The honoured-draw-call debug counter goes up by one each cycle and wraps back to 1 once
        // it passes the count recorded for the previous cycle. That recorded count is then zeroed,
        // along with the honoured count, for this cycle.
        UnityRenderer.Debug_NumberOfDrawImageCallsToHonorThisCycle++;
        if ( UnityRenderer.Debug_NumberOfDrawImageCallsToHonorThisCycle >
            UnityRenderer.Debug_NumberOfDrawImageCallsLastCycle )
            UnityRenderer.Debug_NumberOfDrawImageCallsToHonorThisCycle = 1;

        UnityRenderer.Debug_NumberOfDrawImageCallsLastCycle = 0;
        UnityRenderer.Debug_NumberOfDrawImageCallsHonoredThisCycle = 0;

        // Guards against re-entry. The flag is set before the try block and cleared in the finally
        // block, so the early returns below, or an exception, cannot leave it stuck at true.
        if ( this.IsRendering )
            return;

        this.IsRendering = true;

        // Screen-space drawing in this pass is done with render scaling off, whatever the current
        // zoom.
        this.ApplyNoZoomTransform();

        try
        {
            // These screens are exclusive and are checked in priority order: hue shifting, then
            // narrative, then cutscene. The first one that is active draws and returns, skipping
            // the viewport and background work below.
            if ( HueShiftingWindow.Instance.ShouldBeDrawnNextGUIFrame )
            {
                HueShiftingWindow.Instance.DoNonGUIRenderStuff(renderer);
                return;
            }

            if ( NarrativeSceneHandler.GetIsActive() )
            {
                NarrativeSceneHandler.RenderNarrative( renderer );
                return;
            }

            if ( Cutscene.CurrentScene != null )
            {
                Cutscene.DrawCutscene( renderer );
                // Letterboxing is drawn after the cutscene so it sits over the cutscene image.
                DrawLetterboxing( true );
                return;
            }

            // The background is darkened whenever any of these menu-style windows is pending for
            // the next GUI frame.
            bool IsDarkeningHappening = false;
            if ( CreditsWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame ||
                LoadGameMenu.Instance.ShouldBeDrawnNextGUIFrame ||
                SaveGameWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                EditInputBindingWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame ||
                LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                AchievementsWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                ProfileStatisticsWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                LoadProfileWindow.Instance.ShouldBeDrawnNextGUIFrame ||
				TextboxInputPopupDark.Instance.ShouldBeDrawnNextGUIFrame )
            {
                IsDarkeningHappening = true;
            }

            // Called before the background logic so that the viewport size and centre reflect the
            // current zoom for the rest of this frame.
            RecalculateViewport();

            bool didDrawVersionDate = false;

            // The menu background fades in only when the game is not running, or when a darkening
            // window is open. It also needs no loading window, no multi-stage process and the GUI
            // enabled.
            if ( RunStatus == RunStatus.NotRunning ||
                IsDarkeningHappening )
            {
                if ( LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame == false &&
                    CurrentMultiStageProcess == MultiStageProcessType.None &&
                    !DisableGUI )
                {
                    // Records that the background was handled this frame, so the alpha is kept
                    // instead of being reset to zero below.
                    didDrawVersionDate = true;

                    // Alpha rises by half of the game delta time per frame, so a full fade takes
                    // about two seconds. One step can push it slightly past 1, and the next frame
                    // clamps it back to 1.
                    if ( BackgroundAlpha >= 1.0f )
                        BackgroundAlpha = 1.0f;
                    else
                        BackgroundAlpha += ( World.Instance.GetGameDeltaTime() * 0.5f );
                    float scaleIfShort = ActualWidth / 1920f;
                    if ( ( scaleIfShort * 1080f ) < ActualHeight )
                        scaleIfShort = ActualHeight / 1080f;

                    Color whiteForBackground = ColorMath.White;
                    if ( IsDarkeningHappening )
                        whiteForBackground = ColorMath.DarkerGray;
                    // The logo appears only on the main menu, placed 290 pixels from the right
                    // edge and 107 from the bottom. It fades in with BackgroundAlpha.
                    if ( MainMenu.Instance.ShouldBeDrawnNextGUIFrame )
                        Instance.renderer.DrawImage(zenmevelLogo,
                            Instance.ActualWidth - 290,
                            Instance.ActualHeight - 107 ,
                            ColorMath.FromAlphaAndColor( ColorMath.White, BackgroundAlpha ),
                            ShaderType.Normal, 0, 0,
                            DrawFrom.UpperLeftScreen, DrawLayer.GUI_ButtonsUnsorted );
                }
            }

            ClampViewportCenter();

            int viewportXMax = viewportX + viewportWidth;
            int viewportYMax = viewportY + viewportHeight;

            // When the background was not drawn, the alpha is reset so the next fade-in starts
            // from fully transparent.
            if ( !didDrawVersionDate )
                BackgroundAlpha = 0.0f;

            // The diffuse offset is switched off at the end of a completed frame, so the flag does
            // not carry over into later drawing.
            this.renderer.UseDiffuseOffset = false;
        }
        finally
        {
            this.IsRendering = false;
        }


    }

    public void DrawTunnelZoom( DrawLayer Layer )
    {
    }
#endregion

    #region GetViewportRectangle

    /// <summary>
    /// Builds a new rectangle from the top-left and size fields that RecalculateViewport last
    /// computed.
    /// </summary>
    public ZenmevelRectangle GetViewportRectangle()
    {
        ZenmevelRectangle ReturnValue = ZenmevelRectangle.Create( this.viewportX, this.viewportY, this.viewportWidth, this.viewportHeight );

        return ReturnValue;
    }

    #endregion

    #region GetShouldDrawMetaMap

    /// <summary>
    /// The meta map is shown whenever the world is not in non-simulation combat. MaxZoom uses this
    /// result to pick its base zoom limit.
    /// </summary>
    public bool GetShouldDrawMetaMap( )
    {
	    return !World.Instance.GetIsInNonSimulationCombat();
    }
    #endregion

    #region DrawMetaMap

    private void DrawMetaMap( bool hasOpenWindowOrMouseIsOverWindow, ZenmevelRectangle mainHUDBounds )
    {
    }
    #endregion

    #region GetIsMainGameInterfaceDisabled
    /// <summary>
    /// The main interface counts as disabled when the GUI is turned off or when either popup is
    /// pending for the next GUI frame. Other windows do not count here.
    /// </summary>
    public bool GetIsMainGameInterfaceDisabled()
    {
        if ( DisableGUI )
            return true;

        if ( Popup.Instance.ShouldBeDrawnNextGUIFrame )
            return true;

        if ( ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame )
            return true;

        return false;
    }
    #endregion

#region Helper_AddNavButton
    /// <summary>
    /// Draws one navigation button and advances x by reference, so repeated calls lay buttons out
    /// in a row. The click zone is an 85x40 area starting 8 pixels right of x, and the image is
    /// drawn 23 pixels left and 12 up from x. Example: x=100 with spacing 90 puts the zone at 108,
    /// the image at 77, and leaves x at 190 for the next button. A dim button is drawn at half
    /// alpha and registers its zone with no handler.
    /// </summary>
    private void Helper_AddNavButton( UnityRenderer R,
        ref int x, int y,int spaceBetweenButtons, GameImage image, string debugText, bool isDim,
        RawGUIMouseEventHandler buttonDelegate, DrawLayer Layer)
    {
        Instance.AddMouseZone_ThisFrameOnly( x + 8, y, 85, 40, isDim ? null : buttonDelegate );

        Color color = isDim ? ColorMath.WhiteHalfA : ColorMath.White;
        R.DrawImage( image, x - 23, y - 12, color,
            ShaderType.Normal, 0, 0,
            DrawFrom.UpperLeftScreen, Layer );
        R.DrawSpriteText(debugText, x+2, y-3, 13f, ColorMath.White,
				BitmapFontType.EarthADGradient, DrawIn.ScreenUnits,Layer );
        x = x + spaceBetweenButtons;
    }
#endregion
    /// <summary>
    /// Rectangle overload; it unpacks the rectangle and forwards to the integer version.
    /// </summary>
    public void AddMouseBlockingZone_ThisFrameOnly( ZenmevelRectangle Rect )
    {
        AddMouseBlockingZone_ThisFrameOnly( Rect.X, Rect.Y, Rect.Width, Rect.Height );
    }
    /// <summary>
    /// Zone names use the list count plus one, so they are unique within a frame: the first is
    /// "this_frame_only_Blocking_1". The zone gets no handler and is not enabled. It only lives in
    /// MouseBlockingZones_ThisFrameOnly until DrawGame clears that list.
    /// </summary>
    public void AddMouseBlockingZone_ThisFrameOnly( int X, int Y, int Width, int Height )
    {
        ZenmevelRawGUIActiveScreenZone NewZone = ZenmevelRawGUIActiveScreenZone.Create(
            @"this_frame_only_Blocking_" + ( this.MouseBlockingZones_ThisFrameOnly.Count + 1 ), true );

        NewZone.ScreenRectangle.X = X;
        NewZone.ScreenRectangle.Y = Y;
        NewZone.ScreenRectangle.Width = Width;
        NewZone.ScreenRectangle.Height = Height;

        this.MouseBlockingZones_ThisFrameOnly.Add( NewZone );
    }
    /// <summary>
    /// Rectangle overload; it forwards to the integer version with the same handler.
    /// </summary>
    public void AddMouseZone_ThisFrameOnly( ZenmevelRectangle Rect, RawGUIMouseEventHandler handler )
    {
        AddMouseZone_ThisFrameOnly( Rect.X, Rect.Y, Rect.Width, Rect.Height, handler );
    }
    /// <summary>
    /// Draws the image at X,Y from the screen's upper-left corner, then registers a zone at the
    /// same origin sized to the sprite. The drawn image and its click area therefore always line
    /// up.
    /// </summary>
    public void AddMouseZone_ThisFrameOnly( int X, int Y, IGameImage Image, DrawLayer DrawLayer, RawGUIMouseEventHandler handler )
    {
        this.renderer.DrawImage( Image, X, Y, DrawFrom.UpperLeftScreen, DrawLayer );

        ZenmevelRawGUIActiveScreenZone NewZone = ZenmevelRawGUIActiveScreenZone.Create(
            "this_frame_only_" + ( this.MouseZones_ThisFrameOnly.Count + 1 ), true );

        NewZone.HandleMouseEventDelegate = handler;
        NewZone.ScreenRectangle.X = X;
        NewZone.ScreenRectangle.Y = Y;
        NewZone.ScreenRectangle.Width = Image.SpriteWidth;
        NewZone.ScreenRectangle.Height = Image.SpriteHeight;

        this.MouseZones_ThisFrameOnly.Add( NewZone );
        // The zone is enabled after it is added, so it responds until the next DrawGame disables
        // it and clears the list.
        NewZone.Enable();
    }
    /// <summary>
    /// Registers a click zone for an area given in screen coordinates. Names follow the same
    /// count-plus-one scheme as the other overloads, so they are unique within the frame.
    /// </summary>
    public void AddMouseZone_ThisFrameOnly( int X, int Y, int Width, int Height, RawGUIMouseEventHandler handler )
    {
        ZenmevelRawGUIActiveScreenZone NewZone = ZenmevelRawGUIActiveScreenZone.Create(
            "this_frame_only_" + ( this.MouseZones_ThisFrameOnly.Count + 1 ), true );

        NewZone.HandleMouseEventDelegate = handler;
        NewZone.ScreenRectangle.X = X;
        NewZone.ScreenRectangle.Y = Y;
        NewZone.ScreenRectangle.Width = Width;
        NewZone.ScreenRectangle.Height = Height;

        this.MouseZones_ThisFrameOnly.Add( NewZone );
        NewZone.Enable();
    }

    /// <summary>
    /// The listener is enabled immediately and is returned to the caller. DrawGame disables it and
    /// removes it at the start of the next frame.
    /// </summary>
    private ZenmevelRawGUINextMouseUpListener AddMouseUpListener_ThisFrameOnly( RawGUIMouseEventHandler handler )
    {
        ZenmevelRawGUINextMouseUpListener newListener = new ZenmevelRawGUINextMouseUpListener();
        newListener.Delegate = handler;
        this.MouseUpListeners_ThisFrameOnly.Add( newListener );
        newListener.Enable();
        return newListener;
    }

    #region DrawDebugText
    /// <summary>
    /// Rebuilds the debug text at most once every 200 ms and draws the cached text on every call,
    /// so the string-building cost is throttled but the overlay never flickers.
    /// </summary>
    public void DrawDebugText()
    {
        TimeSpan Span = DateTime.Now - lastDebugTextTime;
        if ( Span.TotalMilliseconds >= 200 )
        {
            lastDebugTextTime = DateTime.Now;
            // Queued debug text is promoted only while the game is running. It is consumed when
            // promoted, so each queued message replaces DebugText once.
            if ( NextDebugText != string.Empty &&
                this.RunStatus == global::RunStatus.Running )
            {
                DebugText = NextDebugText;
                NextDebugText = string.Empty;
            }

            String WorkingString = DebugText;

            // The full diagnostic dump takes precedence over network output; the network
            // performance strings are shown only when DebugOutputOn is off.
            if ( DebugOutputOn )
            {
                int NonDisposedCount;
                int DisposedCount;
                int CustomCount;
                int PermanentCount;
                GameImage.CountImagesInUnmanagedMemory( out NonDisposedCount, out DisposedCount, out CustomCount, out PermanentCount );

                System.Text.StringBuilder DebugStringBuilder = new System.Text.StringBuilder();

                DebugStringBuilder.AppendLine();

                DebugStringBuilder.AppendLine( "------------- GAME SPEED -----------------" );
                DebugStringBuilder.Append( "FPS: " ).Append( AverageFramesPerSecond.ToString( "0.0" ) ).Append( " Delta Time: " ).Append( Instance.GameDeltaTime.ToString( "0.0000" ) ).Append( " Indirect Draws: " )
                    .Append( ( DelayedRenderer.LastIndirect_RendererCount + DelayedRenderer.LastIndirect_TextCount ).ToString() ).Append( " Direct Draws: " )
                    .Append( ( DelayedRenderer.LastDirect_RendererCount + DelayedRenderer.LastDirect_TextCount ).ToString() ).Append( " Direct Texture Swaps: " )
                    .AppendLine( DelayedRenderer.LastDirect_MaterialSetCount.ToString() );
                DebugStringBuilder.Append( "NonSimDebris:" ).Append( Instance.NonSimDebris.Count );
                DebugStringBuilder.Append( ",NonSimEffectsBackground:" ).Append( Instance.NonSimEffectsBackground.Count );
                DebugStringBuilder.Append( ",NonSimEffectsPreCentral:" ).Append( Instance.NonSimEffectsPreCentral.Count );
                DebugStringBuilder.Append( ",NonSimEffectsPreForeground:" ).Append( Instance.NonSimEffectsPreForeground.Count );
                DebugStringBuilder.Append( ",NonSimFloatingTexts:" ).Append( Instance.NonSimFloatingTexts.Count );
                DebugStringBuilder.Append( ",NonSimPointsLoggedRecently:" ).Append( Instance.NonSimPointsLoggedRecently.Count );
                DebugStringBuilder.AppendLine();
                // Combat counts are gathered only while a combat exists. Ships and flocks are
                // counted by visiting each one through a callback, while shots and debris use
                // their collection counts.
                if ( World.Instance.CurrentCombat != null )
                {
                    int shipCount = 0;
                    World.Instance.CurrentCombat.DoForShips( ( Ship ship ) => { shipCount++; } );
                    int flockCount = 0;
                    World.Instance.CurrentCombat.DoForFlocks( ( Flock flock ) => { flockCount++; } );

                    int Shots = World.Instance.CurrentCombat.Shots.Count;
                    int DebrisCount = World.Instance.CurrentCombat.DebrisObjects.Count;

                    DebugStringBuilder.Append( "Ships:" ).Append( shipCount );
                    DebugStringBuilder.Append( ", Flocks:" ).Append( flockCount );
                    DebugStringBuilder.Append( ", Shots:" ).Append( Shots );
                    DebugStringBuilder.Append( ", Debris:" ).Append( DebrisCount );
                    DebugStringBuilder.AppendLine();
                    // The player ship position is shown relative to the left and top edges of the
                    // partitioned world area, rather than in absolute world coordinates.
                    DebugStringBuilder.Append( "PlayerShip.PartitionedWorldLocation:" )
							.Append( World.Instance.CurrentCombat.PlayerShip.WorldLocation.ToZenmevelPoint().X - PartitionedSpace.OverallWorldAreaRectangle.Left ).Append( "," )
							.Append( World.Instance.CurrentCombat.PlayerShip.WorldLocation.ToZenmevelPoint().Y - PartitionedSpace.OverallWorldAreaRectangle.Top ).AppendLine();
                }
                DebugStringBuilder.AppendLine();

                DebugStringBuilder.AppendLine( "------------- MEMORY -----------------" );
                // GetTotalMemory(false) reads the managed heap size without forcing a collection,
                // so building the overlay does not itself trigger a garbage collection.
                DebugStringBuilder.Append( "Managed Memory: " ).Append( System.GC.GetTotalMemory( false ).ToString( "#,##0" ) ).Append( " / Max Gen: ").Append(System.GC.MaxGeneration.ToString()).Append(" / Collect0: " ).Append( System.GC.CollectionCount(0).ToString()).Append( " / CollectMax: " ).AppendLine( System.GC.CollectionCount( System.GC.MaxGeneration ).ToString() );
                DebugStringBuilder.Append( "Active Images In Unmanaged Mem: " ).Append( NonDisposedCount.ToString( "#,##0" ) ).Append( " / Inactive: " ).Append( DisposedCount.ToString( "#,##0" ) )
                    .Append( " / Custom: " ).Append( CustomCount.ToString( "#,##0" ) )
                    .Append( " / Permanent: " ).Append( PermanentCount.ToString( "#,##0" ) )
                    .Append(" / Texture Loads: ").AppendLine(GameImage.LoadedTextureCallCounts.ToString("#,##0"));

                // Each label is followed by the item count of the DelayedRenderer material
                // collection read on the same line.
                DebugStringBuilder.Append( "NV: " ).Append( DelayedRenderer.matNormalVectors.Count.ToString( "#,##0" ) )
                    .Append( " ND: " ).Append( DelayedRenderer.matNormalDelayeds.Count.ToString( "#,##0" ) )
                    .Append( " NI: " ).Append( DelayedRenderer.matNormalImmediates.Count.ToString( "#,##0" ) )
                    .Append( " A: " ).Append( DelayedRenderer.matAdditives.Count.ToString( "#,##0" ) )
                    .Append( " E: " ).Append( DelayedRenderer.matExperimentals.Count.ToString( "#,##0" ) )
                    .Append( " H: " ).Append( DelayedRenderer.matHSVs.Count.ToString( "#,##0" ) )
                    .Append( " HA: " ).Append( DelayedRenderer.matHSVAdditives.Count.ToString( "#,##0" ) )
                    .Append( " IA: " ).Append( DelayedRenderer.matInverseAdditives.Count.ToString( "#,##0" ) )
                    .Append( " IAA: " ).Append( DelayedRenderer.matInverseAdditiveWithAlphas.Count.ToString( "#,##0" ) )
                    .Append( " IS: " ).Append( DelayedRenderer.matInverseSubtractives.Count.ToString( "#,##0" ) )
                    .Append( " M: " ).Append( DelayedRenderer.matMultiplicatives.Count.ToString( "#,##0" ) )
                    .Append( " PB: " ).Append( DelayedRenderer.matPartialBlends.Count.ToString( "#,##0" ) )
                    .AppendLine();

                DebugStringBuilder.AppendLine( "------------- COMMANDS -----------------" );
                DebugStringBuilder.Append( "Total Ability Uses: " ).Append( TotalQueuedAbilityUsesThisSession.ToString( "#,##0" ) )
                    .Append( " / Current Queue: " ).Append( this.queuedAbilityUses.Count.ToString( "#,##0" ) )
                    .Append( " / Current Waiting-on-response: " ).AppendLine( this.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count.ToString( "#,##0" ) );

                DebugStringBuilder.Append( "Run status: " ).Append( this.RunStatus.ToString() );
                DebugStringBuilder.AppendLine();

                DebugStringBuilder.AppendLine( "------------- MISC STATS -----------------" );
                // Focus-skip and multiplayer lines are added only when their counters are above
                // zero, which keeps the overlay short in the usual case.
                if ( NumberSkippedCallsWhileApplicationDoesNotHaveFocus > 0 )
                {
                    DebugStringBuilder.Append( "Skipped Frames While Application Did Not Have Focus: " ).AppendLine( NumberSkippedCallsWhileApplicationDoesNotHaveFocus.ToString( "#,##0" ) );
                }
                if ( NumberEntityUpdatesInMultiplayer > 0 || NumberAbilityUsesInMultiplayer > 0 )
                {
                    DebugStringBuilder.Append( "MP Entity Updates: " ).Append( NumberEntityUpdatesInMultiplayer.ToString( "#,##0" ) ).Append( " MP Ability Uses: " ).AppendLine( NumberAbilityUsesInMultiplayer.ToString( "#,##0" ) );
                }
                DebugStringBuilder.Append( "Music: " ).Append( this.currentMusic == null ? "None" : this.currentMusic.PartialFilename ).Append( " / Ambient: " ).Append( this.currentAmbientTrack == null ? "None" : this.currentAmbientTrack.PartialFilename ).Append( " / Disk Theads: " ).AppendLine( this.inProgressWWWCount.ToString() );
                DebugStringBuilder.Append( "Screen: " ).Append( ActualWidth ).Append( "x" ).Append( ActualHeight ).Append( " / Viewport: " ).Append( ViewportWidth ).Append( "x" ).AppendLine( ViewportHeight.ToString() );
                DebugStringBuilder.Append( "Viewport Center: " ).Append( this.viewportCenterXRounded.ToString() ).Append( "x" ).Append( this.viewportCenterYRounded.ToString() ).Append( " Fades Active: " ).Append( this.QueuedCrossChunkEffects.Count.ToString() ).Append( " Zoom: " ).Append( this.zoom.ToString() ).Append( " Diffuse: " ).Append( renderer.UseDiffuseOffset.ToString() ).Append( "," ).AppendLine( renderer.BaseUseDiffuseAlternative.ToString() );

                // Hover and kerning state is listed only when RunStatus is anything other than
                // NotRunning. Each hovered object prints "null" when nothing of that kind is under
                // the cursor.
                if ( this.RunStatus != RunStatus.NotRunning )
                {
                    DebugStringBuilder.AppendLine( "------------- GAME STATE -----------------" );
                    DebugStringBuilder.Append( "MetaMapNodeBeingHoveredOver: " );
                    if ( this.MetaMapNodeBeingHoveredOver == null )
                        DebugStringBuilder.Append( "null" ).AppendLine();
                    else
                        DebugStringBuilder.Append( this.MetaMapNodeBeingHoveredOver.TypeData.Type.ToString() ).Append( "," ).Append( this.MetaMapNodeBeingHoveredOver.PrimaryKeyID ).Append( "," ).Append( this.MetaMapNodeBeingHoveredOver.WorkingInt ).AppendLine();

                    DebugStringBuilder.Append( "ShipBeingHoveredOver: " );
                    if ( this.ShipBeingHoveredOver == null )
                        DebugStringBuilder.Append( "null" ).AppendLine();
                    else
                        DebugStringBuilder.Append( this.ShipBeingHoveredOver.Design.TypeData.Type.ToString() ).Append( "," ).Append( this.ShipBeingHoveredOver.PrimaryKeyID ).AppendLine();

                    DebugStringBuilder.Append( "ShotBeingHoveredOver: " );
                    if ( this.ShotBeingHoveredOver == null )
                        DebugStringBuilder.Append( "null" ).AppendLine();
                    else
                        DebugStringBuilder.Append( this.ShotBeingHoveredOver.TypeData.Type.ToString() ).AppendLine();

                    DebugStringBuilder.Append( "DebrisBeingHoveredOver: " );
                    if ( this.DebrisBeingHoveredOver == null )
                        DebugStringBuilder.Append( "null" ).AppendLine();
                    else
                        DebugStringBuilder.Append( this.DebrisBeingHoveredOver.TypeData.Type.ToString() ).AppendLine();

                    DebugStringBuilder.Append( "SystemBeingHoveredOver: " );
                    if ( this.SystemBeingHoveredOver == null )
                        DebugStringBuilder.Append( "null" ).AppendLine();
                    else
                        DebugStringBuilder.Append( this.SystemBeingHoveredOver.TypeData.Type.ToString() ).AppendLine();

                    DebugStringBuilder.Append( "DebugKerning: " );
                    DebugStringBuilder.Append( this.DebugKerningX );
                    DebugStringBuilder.Append( "," );
                    DebugStringBuilder.Append( this.DebugKerningY );

                    DebugStringBuilder.AppendLine();
                }

                DebugStringBuilder.AppendLine();

                WorkingString += DebugStringBuilder.ToString();
            }
            else if ( NetworkOutputOn )
            {
                WorkingString += "\n\n**************CLIENT**************\n" + NetworkClientWrapper.Instance.GetPerformanceString()
                    + "\n**************SERVER**************\n" + NetworkServerWrapper.Instance.GetPerformanceString();

            }
            // Caches the assembled text, which is then drawn on every call until the next 200 ms
            // rebuild.
            lastDebugText = WorkingString;
        }

        // Nothing is drawn while the cached text is empty. Otherwise the text is anchored
        // down-left at 10,10 and may span the screen width minus 10.
        if ( lastDebugText != string.Empty )
        {
            renderer.DrawSpriteTextAutosized( lastDebugText, 10, 10, Mathf.FloorToInt( this.ActualWidth - 10 ), 0, 0, AnchorLocation.DownLeft, ColorMath.LightGray,
            BitmapFontType.SommetBlackTinyPlain, 11f, DrawIn.ScreenUnits,
            NonWindowFadeDisplayType.DebugText, false, defPanelTextWhite, DrawLayer.DebugText );
        }
    }


    private void WriteDebugBuildingProgessTo( StringBuilder debugStringBuilder )
    {
    }

#endregion


    #region ViewportX

    /// <summary>
    /// The viewport getters are read-only. Their backing fields are written by RecalculateViewport.
    /// </summary>
    public int ViewportX
    {
        get
        {
            return this.viewportX;
        }
    }
    #endregion

    #region ViewportY

    public int ViewportY
    {
        get
        {
            return this.viewportY;
        }
    }
    #endregion

    #region ViewportWidth

    public int ViewportWidth
    {
        get
        {
            return this.viewportWidth;
        }
    }
    #endregion

    #region ViewportHeight

    public int ViewportHeight
    {

        get
        {
            return this.viewportHeight;
        }

    }
    #endregion

    #region ViewportCenterX

    /// <summary>
    /// Returns the rounded centre, which RecalculateViewport updates only while RunStatus is not
    /// NotRunning.
    /// </summary>
    public int ViewportCenterX
    {
        get
        {
            return this.viewportCenterXRounded;
        }

    }
    #endregion
    #region ViewportCenterY

    public int ViewportCenterY
    {
        get
        {
            return this.viewportCenterYRounded;
        }

    }
    #endregion

    #region SmoothlyMoveCenterTo
    /// <summary>
    /// Moves the float centre toward the target at 500 units per second on each axis. It slows to
    /// 250 when that axis is within 100 units of the target, and snaps to the target instead of
    /// overshooting. Example: centre x 0, target 50, delta 0.1 gives speed 250 and a step of 25;
    /// the next call reaches 50 exactly. Each axis is handled on its own, so one axis can arrive
    /// before the other.
    /// </summary>
    public void SmoothlyMoveCenterTo( int X, int Y )
    {
        float speedX = 500f;
        float speedY = 500f;
        if ( Mathf.Abs( X - viewportCenterXActual ) < 100 )
            speedX = 250;
        if ( Mathf.Abs( Y - viewportCenterYActual ) < 100 )
            speedY = 250;

        if ( this.viewportCenterXActual < X )
        {
            this.viewportCenterXActual += speedX * World.Instance.GetGameDeltaTime();
            if ( this.viewportCenterXActual > X )
                this.viewportCenterXActual = X;
        }
        else if ( this.viewportCenterXActual > X )
        {
            this.viewportCenterXActual -= speedX * World.Instance.GetGameDeltaTime();
            if ( this.viewportCenterXActual < X )
                this.viewportCenterXActual = X;
        }

        if ( this.viewportCenterYActual < Y )
        {
            this.viewportCenterYActual += speedY * World.Instance.GetGameDeltaTime();
            if ( this.viewportCenterYActual > Y )
                this.viewportCenterYActual = Y;
        }
        else if ( this.viewportCenterYActual > Y )
        {
            this.viewportCenterYActual -= speedY * World.Instance.GetGameDeltaTime();
            if ( this.viewportCenterYActual < Y )
                this.viewportCenterYActual = Y;
        }

        // Recalculates so the rounded centre and the viewport rectangle follow the new float
        // centre.
        RecalculateViewport();
    }
    #endregion

    #region CenterViewportOn
    /// <summary>
    /// Sets the centre with no easing. RecalculateViewport still calls ClampViewportCenter.
    /// </summary>
    public void CenterViewportOn( int X, int Y )
    {
        this.viewportCenterXActual = X;
        this.viewportCenterYActual = Y;
        RecalculateViewport();
    }
    #endregion

    #region ClampViewportCenter
    public void ClampViewportCenter()
    {
    }
    #endregion

    #region SetViewportCenter

    /// <summary>
    /// Sets the float centre directly. CheckZoom uses this to keep the world point under the cursor
    /// fixed while zooming.
    /// </summary>
    public void SetViewportCenter( int CenterX, int CenterY )
    {
        this.viewportCenterXActual = CenterX;
        this.viewportCenterYActual = CenterY;

        ClampViewportCenter();
        RecalculateViewport();
    }
    #endregion

    #region RecalculateViewport
    /// <summary>
    /// Derives the viewport rectangle from the float centre and the zoom. If the home fleet moved,
    /// the centre is first nudged so the fleet's screen position stays inside an inset zone.
    /// </summary>
    public void RecalculateViewport()
    {
        if ( Instance.HomeFleetMovedSinceLastRecalculateViewport )
        {
            //we want to shift the center by a small amount if this fleet is hovering outside the boundaries
            //basically, if the fleet is far from the center of the screen.
            ZenmevelRectangle viewingZone;
            // The inset zone is the screen minus 200 pixels on the left and right. The top is
            // inset by VIEWPORT_SCROLL_CUTOFF, and the height is reduced by 200. Example at 1920
            // wide: the zone spans x 200 to 1720, so a fleet at screen x 150 moves the centre 50
            // to the left.
            viewingZone.X = 0;
            viewingZone.Y = 0;
            viewingZone.Width = Instance.ActualWidth;
            viewingZone.Height = Instance.ActualHeight;
            viewingZone.X += 200;
            viewingZone.Width -= 400;
			viewingZone.Y += VIEWPORT_SCROLL_CUTOFF;
            viewingZone.Height -= 200;

            MetaMapNode fleet = World.Instance.GetHomeFleet();
			if ( fleet != null )
            {
                // Each edge check shifts the centre by how far the fleet lies past that edge. A
                // fleet inside the zone gives non-positive values, so the centre does not move.
                ZenmevelPoint FleetSpot = Instance.PointToCursor( ZenmevelPoint.FromUnityVector2( fleet.Location ) );;
                int moveFurtherLeft = viewingZone.X - FleetSpot.X;
                if ( moveFurtherLeft > 0 )
                    this.viewportCenterXActual -= moveFurtherLeft;

                moveFurtherLeft = viewingZone.Y - FleetSpot.Y;
                if ( moveFurtherLeft > 0 )
                    this.viewportCenterYActual -= moveFurtherLeft;

                moveFurtherLeft = FleetSpot.X - viewingZone.Right;
                if ( moveFurtherLeft > 0 )
                    this.viewportCenterXActual += moveFurtherLeft;

                moveFurtherLeft = FleetSpot.Y - viewingZone.Bottom;
                if ( moveFurtherLeft > 0 )
                    this.viewportCenterYActual += moveFurtherLeft;
            }
            // The flag is cleared even when no home fleet exists, so the nudge is attempted once
            // per move.
            Instance.HomeFleetMovedSinceLastRecalculateViewport = false;
        }

        ClampViewportCenter();

        // Viewport size is the screen size divided by zoom, rounded. At 1920 pixels wide and zoom
        // 0.5 the viewport is 3840 world units wide.
        this.viewportWidth = Mathf.RoundToInt( this.ActualWidth / this.zoom );
        this.viewportHeight = Mathf.RoundToInt( this.ActualHeight / this.zoom );

        // Rounded centres are refreshed only while RunStatus is not NotRunning; otherwise they
        // keep their last values. The float centre is assigned back unchanged.
        if ( this.RunStatus != RunStatus.NotRunning )
        {
            float flooredActualXCenter = this.viewportCenterXActual;
            float flooredActualYCenter = this.viewportCenterYActual;

            this.viewportCenterXActual = flooredActualXCenter;
            this.viewportCenterYActual = flooredActualYCenter;
            this.viewportCenterXRounded = Mathf.RoundToInt( flooredActualXCenter );
            this.viewportCenterYRounded = Mathf.RoundToInt( flooredActualYCenter );
        }

        // The top-left corner is the rounded centre minus half the size, halved with a right
        // shift. Example: centre x 1000 with width 3840 gives x -920.
        this.ViewportRectangle = ZenmevelRectangle.Create( this.viewportCenterXRounded - ( this.viewportWidth >> 1 ),
            this.viewportCenterYRounded - ( this.viewportHeight >> 1 ), this.viewportWidth, this.viewportHeight );

        this.viewportX = this.ViewportRectangle.X;
        this.viewportY = this.ViewportRectangle.Y;

        // The mouse's world point is refreshed because the screen-to-world mapping may have
        // changed.
        ZenmevelMouseInput.Instance.UpdateWorldPointFromScreenPoint();
    }
    #endregion

    #region MaxZoom

    /// <summary>
    /// Smallest allowed zoom, meaning the farthest out. Each VIEWPORT_SCROLL_CUTOFF step by which
    /// the width is below 1900, and each 120-pixel step by which the height is below 1080, lowers
    /// it by 0.01 with the further-zoom setting or 0.008 without. Example: a 1920x960 screen takes
    /// one height step, 960 then 1080, and no width step; with the meta map shown this gives 0.5 -
    /// 0.008 = 0.492.
    /// </summary>
    public static float MaxZoom
    {
        get
        {
            float ZoomLevelAdjustment = 0;
            for ( int Width = Instance.ActualWidth;
                    Width < 1900;
                    Width += VIEWPORT_SCROLL_CUTOFF )
            {
                ZoomLevelAdjustment += ( Instance.GameSettings.EnableSlightlyFurtherBattleZoom ? 0.01f : 0.008f );
            }
            for ( int Height = Instance.ActualHeight;
                    Height < 1080;
                    Height += 120 )
            {
                ZoomLevelAdjustment += ( Instance.GameSettings.EnableSlightlyFurtherBattleZoom ? 0.01f : 0.008f );
            }
            if ( Instance.GetShouldDrawMetaMap() )
                return 0.5f - ZoomLevelAdjustment;
            else if ( Instance.GameSettings.EnableSlightlyFurtherBattleZoom )
                return 0.3f - ZoomLevelAdjustment;
            else
                return 0.37f - ZoomLevelAdjustment;
        }
    }
    #endregion
    #region Zoom

    /// <summary>
    /// Higher values are closer in; SetZoomInner caps this at 1.0.
    /// </summary>
    public float Zoom
    {
        get
        {
            return this.zoom;
        }
    }

    /// <summary>
    /// Returns the target zoom when a target zoom is in progress and heading in the requested
    /// direction; otherwise it returns the current zoom. Example: zoom 0.5 and target 0.8 give 0.8
    /// for a zoom-in request and 0.5 for a zoom-out request.
    /// </summary>
    public float GetAdditiveZoom( bool IsForZoomIn )
    {
        if ( isTargetZooming )
        {
            if ( ( Zoom < targetZoom ) == IsForZoomIn )
                return targetZoom;
            else
                return this.zoom;
        }
        else
            return zoom;
    }
    #endregion
    #region SetZoomWithSpeed
    /// <summary>
    /// The current mouse screen point is stored first, so a later cursor-anchored step in CheckZoom
    /// can keep the world point under it fixed.
    /// </summary>
    public void SetZoomWithSpeed( float value, bool GoImmediately, bool CenterZoom, float Speed )
    {
        nonCenterZoomScreenPoint = ZenmevelMouseInput.Instance.ScreenPoint;
        // An immediate change cancels any target zoom, marks the zoom as centred, and applies the
        // value now. Otherwise the target and speed are stored and CheckZoom steps toward them.
        if ( GoImmediately )
        {
            this.targetZoom = 0f;
            this.targetZoomSpeed = 0f;
            this.isTargetZooming = false;
            isCenterZooming = true;
            SetZoomInner( value );
        }
        else
        {
            this.targetZoom = value;
            this.targetZoomSpeed = Speed;
            this.isTargetZooming = true;
            isCenterZooming = CenterZoom;
        }

        ClampViewportCenter();
    }
    #endregion
    #region SetZoomInner
    /// <summary>
    /// Clamps the zoom to the range from MaxZoom to 1.0, then recalculates the viewport. Example:
    /// 1.3 becomes 1.0, and 0.1 becomes 0.492 when MaxZoom is 0.492.
    /// </summary>
    private void SetZoomInner( float value )
    {
        this.zoom = value;
        if ( this.zoom > 1.0f )
            this.zoom = 1.0f;
        if ( this.zoom < MaxZoom )
            this.zoom = MaxZoom;


        RecalculateViewport();

        ClampViewportCenter();
    }
    #endregion

    #region CheckZoom
    /// <summary>
    /// Zoom input is ignored while loading, during cross-chunk effects, or while any popup or open
    /// window is showing.
    /// </summary>
    public void CheckZoom()
    {
        if ( LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame )
            return;

        if ( Instance.QueuedCrossChunkEffects.Count > 0 )
            return;

        if ( Popup.Instance.ShouldBeDrawnNextGUIFrame )
            return;

        if ( ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame ||
            QuickConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame )
            return;

        if ( ZenmevelGUIManager.Instance.GetHasOpenWindow( false, false, false ) )
            return;

        // The flag named ZoomInIsKeyboardHeld is set from the SmoothZoomOut binding, and it is the
        // one that raises the zoom value below. The other flag is set from SmoothZoomIn and lowers
        // it.
        bool ZoomInIsKeyboardHeld = ActiveKeyBinds[ (int)KeyBind.SmoothZoomOut ] == InputSource.Keyboard
            || ActiveKeyBinds[ (int)KeyBind.SmoothZoomOut ] == InputSource.Mouse;
        bool ZoomOutIsKeyboardHeld = ActiveKeyBinds[ (int)KeyBind.SmoothZoomIn ] == InputSource.Keyboard
            || ActiveKeyBinds[ (int)KeyBind.SmoothZoomIn ] == InputSource.Mouse;
        if ( ZoomInIsKeyboardHeld || ZoomOutIsKeyboardHeld )
        {
            // Held-key zooming cancels any target zoom in progress.
            this.targetZoom = 0f;
            this.targetZoomSpeed = 0f;
            this.isTargetZooming = false;
            // The step rate comes from settings and doubles while the double-speed key is held.
            // Below zoom 0.5 it scales with zoom: at 0.25 it is halved, which keeps far-out steps
            // from feeling larger.
            float ZoomChange = this.GameSettings.KeyboardDirectZoomSpeed;
            if ( ActiveKeyBinds[ (int)KeyBind.ZoomAtDoubleSpeed ] != InputSource.None )
                ZoomChange = ZoomChange * 2;
            if ( zoom < 0.5f )
            {
                ZoomChange = ZoomChange * zoom / 0.5f;
            }
            // Delta time builds up until it reaches 0.032 s, and then one step equal to rate times
            // the built-up time is applied. Example: rate 1 at zoom 0.25 is 0.5, so 0.04 s of
            // built-up time gives a change of 0.02.
            accumulatedCheckZoomTicks += World.Instance.GetGameDeltaTime();
            if ( accumulatedCheckZoomTicks < 0.032f ) //33 times per second, approximately, which is about half per typical game speed tick. no need to get any more smooth but risk fps issues at high speed if we get much slower
                return;
            ZoomChange = ZoomChange * accumulatedCheckZoomTicks;
            // A change of zero or less returns before the accumulator is reset.
            if ( ZoomChange <= 0 )
                return;
            accumulatedCheckZoomTicks = 0f;

            if ( ZoomInIsKeyboardHeld )
            {
                ZenmevelPoint OldCursorSpot = Instance.PointFromCursor( ZenmevelMouseInput.Instance.ScreenPoint );
                float newZoom = Zoom + ZoomChange;
                SetZoomInner( newZoom );
            }
            else
            {
                SetZoomInner( Zoom - ZoomChange );
            }
        }
        else if ( isTargetZooming )
        {
            // A target zoom uses the same rate scaling and accumulation as held keys, with
            // targetZoomSpeed as the rate.
            float ZoomChange = targetZoomSpeed;
            if ( zoom < 0.5f )
            {
                ZoomChange = ZoomChange * zoom / 0.5f;
            }
            accumulatedCheckZoomTicks += World.Instance.GetGameDeltaTime();
            if ( accumulatedCheckZoomTicks < 0.032f ) //33 times per second, approximately, which is about half per typical game speed tick. no need to get any more smooth but risk fps issues at high speed if we get much slower
                return;
            ZoomChange = ZoomChange * accumulatedCheckZoomTicks;
            if ( ZoomChange <= 0 )
                return;
            accumulatedCheckZoomTicks = 0f;

            // Zooming in stops exactly at the target, then clears the target state.
            if ( Zoom < targetZoom )
            {
                ZenmevelPoint OldCursorSpot = Instance.PointFromCursor( nonCenterZoomScreenPoint );
                float newZoom = Zoom + ZoomChange;
                if ( newZoom >= targetZoom )
                    newZoom = targetZoom;
                SetZoomInner( newZoom );
                if ( newZoom >= targetZoom )
                {
                    this.targetZoom = 0f;
                    this.targetZoomSpeed = 0f;
                    this.isTargetZooming = false;
                }
                // For cursor-anchored zoom, the centre shifts by the change in the world point
                // under the stored cursor, so that point stays under the cursor. Example: if it
                // moved from (500,300) to (520,310), the centre moves by (-20,-10).
                if ( !isCenterZooming )
                {

                    ZenmevelPoint NewCursorSpot = Instance.PointFromCursor( nonCenterZoomScreenPoint );
                    int DiffX = ( (int)ViewportCenterX ) + ( OldCursorSpot.X - NewCursorSpot.X );
                    int DiffY = ( (int)ViewportCenterY ) + ( OldCursorSpot.Y - NewCursorSpot.Y );
                    SetViewportCenter( DiffX, DiffY );
                }
            }
            else
            {
                // Zooming out is always centred. Reaching or passing the target snaps the zoom to
                // the target and clears the target state.
                SetZoomInner( Zoom - ZoomChange );
                isCenterZooming = true;
                if ( Zoom <= targetZoom )
                {
                    SetZoomInner( targetZoom );
                    this.targetZoom = 0f;
                    this.targetZoomSpeed = 0f;
                    this.isTargetZooming = false;
                }
            }
        }
    }
    #endregion
    #region ApplyZoomTransform
    /// <summary>
    /// Render scaling is enabled only when zoomed out below 1. The scale value is always copied.
    /// </summary>
    public void ApplyZoomTransform()
    {
        renderer.UseRenderScale = this.zoom < 1f;
        renderer.RenderScale = this.zoom;
    }
    #endregion
    #region ApplyNoZoomTransform
    /// <summary>
    /// Scaling is disabled for screen-space drawing, while the zoom stays stored in RenderScale.
    /// </summary>
    public void ApplyNoZoomTransform()
    {
        renderer.UseRenderScale = false;
        renderer.RenderScale = this.zoom;
    }
    #endregion

    public AbstractZenmevelWindow GetBlockingWindowShowing()
    {
        return null;
    }

    #region MouseScroll
    public void MouseScroll()
    {
        if ( GetApplicationShouldActAsIfItDoesNotHaveFocus( false, false ) )
            return;

        if ( Instance.GetBlockingWindowShowing() != null )
            return;

        if ( this.RunStatus == RunStatus.NotRunning )
            return;
    }
    #endregion

    #region GetApplicationShouldActAsIfItDoesNotHaveFocus
    /// <summary>
    /// When ReturnFalseIfWindowed is set and the game is windowed, this reports focus as present
    /// regardless of the real state. Otherwise it returns the inverse of ApplicationHasFocus.
    /// </summary>
    public static bool GetApplicationShouldActAsIfItDoesNotHaveFocus( bool ConsiderAutoPauseDisablingToggle, bool ReturnFalseIfWindowed )
    {
        if ( Instance != null && Instance.GameSettings != null && ReturnFalseIfWindowed && !Instance.GameSettings.IsFullscreen )
            return false;

        return ( !Game.ApplicationHasFocus );
    }
    #endregion
}
