/*
 * Handles player input for the game: key presses, held keys and the mouse wheel. It also converts
 * between screen and world coordinates, queues simulation speed changes and reacts to network
 * disconnects. OnKeyDownFirst passes each first press through a series of gates before a per-bind
 * switch. LogKeyDown records held binds in ActiveKeyBinds, and DoZoom reads that array to double
 * its steps. Speed, repair, ability and withdraw requests are sent through QueueAbilityUse rather
 * than changing the world directly. The tap history fields and the lazily built zoomTable persist
 * on the instance between calls.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;
using UnityEngine;
using Ionic.Zip;
using System.IO;
using System.IO.Compression;

public partial class Game
{
    #region Input Handling
    /// <summary>
    /// Handles the first press of a bind from any source. The order of the gates matters. Puzzle
    /// binds are handled before the ShouldDisableInput check, so they still arrive while game input
    /// is disabled. Narrative scenes and cutscenes then swallow every bind they do not use. The
    /// whole body sits in a try, so an exception is logged with the bind and source and goes no
    /// further.
    /// </summary>
    public void OnKeyDownFirst( KeyBind Bind, InputSource Source )
    {
        try
        {
            // The puzzle game's binds go to its own handler, which makes its own menu and run
            // status checks. Fast-forward is read as a held key by GameDisplay for the board.
            if ( Bind >= KeyBind.Escape || Bind == KeyBind.FastForward || Bind == KeyBind.SuperFastForward )
            {
                InputHandling.Instance.OnKeyDownFirst( Bind );
                if ( Source == InputSource.Keyboard )
                    InputHandling.Instance.LogKeyDown( Bind ); //a key's held state follows its first-press handling, as for mouse and gamepad
                return;
            }
            // Puzzle binds were already handled above, so this gate blocks only game binds.
            if ( ShouldDisableInput )
                return;

            if ( Game.Instance == null || Game.Instance.GameSettings == null )
                return; //concurrency issue where the first input happened before the game settings loaded

            // While a narrative scene is up, cancel turns the page and confirm acts like the OK
            // button. The return after the switch discards every other bind.
            if (NarrativeSceneHandler.GetIsActive())
            {
                switch (Bind)
                {
                    case KeyBind.OpenMenuSlashCancel:
                        NarrativeSceneHandler.AdvanceToNextPage();
                        break;
                    case KeyBind.Ingame_ConfirmOrAction2_UKB1:
                        NarrativeWindow.Instance.DoOKButtonClickBehavior();
                        break;
                }

                return;
            }
            
            // During a cutscene, cancel ends the scene. Any other bind is consumed without effect.
            if (Cutscene.CurrentScene != null)
            {
                switch ( Bind )
                {
                    case KeyBind.OpenMenuSlashCancel: Cutscene.CurrentScene.End(); break;
                }
                return;
            }
            
            // The bind's InputContext from settings decides whether the menu and run-status gate
            // applies. UtilityAnytime and OnKeyboardNavigableMenu binds always pass. All others
            // need CanDoFullInputCheck, no menu showing, and a RunStatus of Running or Paused.
            switch ( Game.Instance.GameSettings.Bindings.Bindings[ Bind ].InputContext )
            {
                case InputContext.UtilityAnytime:
                case InputContext.OnKeyboardNavigableMenu:
                    break;
                default:
                    if ( ( !this.CanDoFullInputCheck || Game.Instance.IsMenuShowing || ( Game.Instance.RunStatus != RunStatus.Running && Game.Instance.RunStatus != RunStatus.Paused ) ) )
                        return;
                    break;
            }

            #region Double-Tap Detection
            // Tracks the last two presses of the same bind. With DoubleTapMilliseconds at 300,
            // presses at 0, 200 and 350 ms go like this. The second press gives a double tap,
            // since 200 <= 300. The third finds both stored presses on this bind, with gaps of 150
            // and 200, so it is a triple tap and isDoubleTap is cleared.
            bool isDoubleTap = false;
            bool isTripleTap = false;
            // A different bind restarts the history with this press as the only entry.
            if ( this.lastButtonDownFirstBind != Bind )
            {
                this.lastButtonDownFirstBind = Bind;
                this.lastButtonDownFirstTime = DateTime.Now;
            }
            else
            {

                DateTime oldLastButtonDownFirstTimeFirst = this.lastButtonDownFirstTime;
                this.lastButtonDownFirstBind = Bind;
                this.lastButtonDownFirstTime = DateTime.Now;

                isDoubleTap = ( DateTime.Now - oldLastButtonDownFirstTimeFirst ).TotalMilliseconds <= Game.Instance.GameSettings.DoubleTapMilliseconds;

                // The next-to-last slot takes over the previous press's time, so the history
                // always holds the two most recent presses of this bind.
                if ( this.nextToLastButtonDownFirstBind != Bind )
                {
                    this.nextToLastButtonDownFirstBind = Bind;
                    this.nextToLastButtonDownFirstTime = oldLastButtonDownFirstTimeFirst;
                }
                else
                {
                    DateTime oldNextToLastButtonDownFirstTimeFirst = this.nextToLastButtonDownFirstTime;
                    this.nextToLastButtonDownFirstBind = Bind;
                    this.nextToLastButtonDownFirstTime = oldLastButtonDownFirstTimeFirst;

                    isTripleTap = isDoubleTap && ( oldLastButtonDownFirstTimeFirst - oldNextToLastButtonDownFirstTimeFirst ).TotalMilliseconds <= Game.Instance.GameSettings.DoubleTapMilliseconds;

                    // A triple tap clears isDoubleTap, so at most one of the two flags is true.
                    if ( isTripleTap )
                        isDoubleTap = false;
                }
            }
            #endregion
            // Some cases end with break and others with return. Nothing follows the switch inside
            // the try, so both end the method the same way.
            switch (Bind)
            {
                // Network output and debug output are exclusive: toggling either one forces the
                // other off.
                case KeyBind.DebugNetwork:
                    this.DebugOutputOn = false;
                    this.NetworkOutputOn = !this.NetworkOutputOn;
                    break;
                case KeyBind.Debug:
                    // A pending DebugText is cleared first. Debug output is toggled only when
                    // DebugText is already empty.
                    if ( DebugText != string.Empty )
                    {
                        DebugText = string.Empty;
                    }
                    else
                    {
                        this.NetworkOutputOn = false;
                        this.DebugOutputOn = !this.DebugOutputOn;
                    }
                    break;
                case KeyBind.ToggleHueShiftingMode:
                    // Like the other developer-mode checks below, this makes the bind do nothing
                    // in normal play.
                    if ( Game.Instance.IsDeveloperMode )
                        InHueShiftingMode = !InHueShiftingMode;
                    break;
                case KeyBind.DoBalanceExport:
                    break;
                case KeyBind.ToggleGUI:
                    this.DisableGUI = !this.DisableGUI;
                    break;
                case KeyBind.ExportEventsSpreadsheet:
                    this.DoExportEventsSpreadsheet();
                    break;
                // Each press moves the debug kerning offset by exactly one unit on that axis.
                case KeyBind.Debug_IncrementKerningX:
                    if ( Game.Instance.IsDeveloperMode )
                        Game.Instance.DebugKerningX++;
                    break;
                case KeyBind.Debug_DecrementKerningX:
                    if ( Game.Instance.IsDeveloperMode )
                        Game.Instance.DebugKerningX--;
                    break;
                case KeyBind.Debug_IncrementKerningY:
                    if ( Game.Instance.IsDeveloperMode )
                        Game.Instance.DebugKerningY++;
                    break;
                case KeyBind.Debug_DecrementKerningY:
                    if ( Game.Instance.IsDeveloperMode )
                        Game.Instance.DebugKerningY--;
                    break;
                case KeyBind.ToggleGhostMode:
                    if (Game.Instance.IsDeveloperMode)
                    {
                        // Ghost mode is toggled by adding or removing its entry in
                        // EnabledConducts. The message then reports World.Instance.GhostMode as
                        // read after the change.
                        if (World.Instance.EnabledConducts.Contains(ConductType.GhostMode))
                            World.Instance.EnabledConducts.Remove(ConductType.GhostMode);
                        else
                            World.Instance.EnabledConducts.Add(ConductType.GhostMode);

                        ZenmevelGUIManager.Instance.AddLocalMessage("Ghost mode status now: " + World.Instance.GhostMode, ColorMath.White);
                    }
                    break;
                case KeyBind.StartStopPerFrameDebugger:
                    if (Game.Instance.IsDeveloperMode)
                    {
                        // NumberOfDebuggingStepsRemaining doubles as the debugger's on/off flag:
                        // the messages here treat a negative count as off. This bind toggles
                        // between -1 (off) and 0 (on with no steps queued).
                        if (Game.Instance.NumberOfDebuggingStepsRemaining >= 0)
                        {
                            Game.Instance.NumberOfDebuggingStepsRemaining = -1;
                        }
                        else
                        {
                            Game.Instance.NumberOfDebuggingStepsRemaining = 0;
                            ZenmevelDebugging.ZenmevelDebugLogSingleLine("Per-frame debugger activated.", Verbosity.Displayed);
                        }

                    }
                    break;
                case KeyBind.NextFrameInPerFrameDebugger:
                    if (Game.Instance.IsDeveloperMode)
                    {
                        // When the debugger is off, this turns it on with one step queued. When it
                        // is already on, each press adds one more step, so repeated presses queue
                        // several frames.
                        if (Game.Instance.NumberOfDebuggingStepsRemaining < 0)
                        {
                            Game.Instance.NumberOfDebuggingStepsRemaining = 1;
                            ZenmevelDebugging.ZenmevelDebugLogSingleLine("Per-frame debugger activated.", Verbosity.Displayed);
                        }
                        else
                        {
                            Game.Instance.NumberOfDebuggingStepsRemaining++;
                        }
                    }
                    break;
                case KeyBind.DebugDoMemoryProfilingSample:
                    if (Game.Instance.IsDeveloperMode)
                    {
                        ZenmevelMemoryProfiledType.DoSample("Manually Triggered Sample", true);
                    }
                    break;
                case KeyBind.TakeScreenshot:
                    // Before capturing, a full collection is forced if the managed heap reports
                    // more than 550 MB.
                    if (GC.GetTotalMemory(false) > 576716800L)//bytes in 550 MB
                        GC.Collect();
                    string screenshotDir = Configuration.GetLocalApplicationDataFolder() + "Screenshots/";
                    if ( !Directory.Exists( screenshotDir ) )
                        Directory.CreateDirectory( screenshotDir );
                    // The file name carries a timestamp of the press. The folder under local
                    // application data is created on first use.
                    string screenshotPath = screenshotDir + "Screenshot_" + Configuration.GetFormattedDateTimeStamp( DateTime.Now ) + ".png";
                    try
                    {
                        Application.CaptureScreenshot( screenshotPath );
                    }
                    catch (Exception e)
                    {
                        // A failed capture shows a localized message and logs the exception
                        // instead of leaving the handler.
                        ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "CouldNotTakeScreenshot" ), ColorMath.LightRed );
                        ZenmevelDebugging.ZenmevelDebugLog( e );
                    }
                    break;
                case KeyBind.MarkAllLocalMessagesAsNew:
                    // The enum is stepped by incrementing it, so its members must stay contiguous
                    // from Off to Full. Past Full it wraps back to Off.
                    ZenmevelGUIManager.Instance.CurrentMessageLogScale++;
                    if ( ZenmevelGUIManager.Instance.CurrentMessageLogScale > MessageLogScale.Full )
                        ZenmevelGUIManager.Instance.CurrentMessageLogScale = MessageLogScale.Off;
                    break;
                case KeyBind.DebugReloadLanguageFiles:
                    ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "ReloadingLangaugeFiles" ), ColorMath.Gold );
                    // The argument is always "en", whatever language was active. Scenario and ship
                    // type text are reloaded afterwards so their strings reflect the new files.
                    Language.Initialize( "en" );
                    ScenarioTypeData.ReloadText();
                    ShipTypeData.ReloadText();
                    break;
                case KeyBind.OpenChatPopup_UKB3:
                    // Existing comment aside: the popup opens only when no textbox has focus or
                    // the chat input itself has it. Typing this key into another textbox therefore
                    // does not open chat.
                    if ( ChatPopup.Instance.ShouldBeDrawnNextGUIFrame ) //if it is open, no one wants to try to open it again
                        break;
                    if ( ZenmevelGUIManager.Instance.ActiveTextbox == null || ZenmevelGUIManager.Instance.ActiveTextbox == ChatPopup.Instance.txtInput )
                    {
                        ChatPopup.Instance.Show();
                    }
                    break;
                case KeyBind.Ingame_MoveHomeFleetUp_UKB1:
                case KeyBind.Ingame_MoveHomeFleetLeft_UKB1:
                case KeyBind.Ingame_MoveHomeFleetRight_UKB1:
                case KeyBind.Ingame_MoveHomeFleetDown_UKB1:
                    // A window taking keyboard input gets directional binds for navigation.
                    // Otherwise, outside GameStart, a press while the player's requested speed is
                    // 0 unpauses the game through DoPauseButtonLogic.
                    if ( ZenmevelGUIManager.Instance.WindowTakingKeyboardInput != null )
                        ZenmevelGUIManager.Instance.WindowTakingKeyboardInput.HandleKeyboardNavigation( Bind );
                    else
                    {
                        if ( this.RunStatus != RunStatus.GameStart )
                        {
                            if ( World.Instance.SimulationSpeedRequestedByPlayer == 0 )
                                this.DoPauseButtonLogic();

                        }
                        return;
                    }
                    break;
                case KeyBind.DebugClearGraphicalEffects:
                    // Only the non-simulation visual collections are emptied; simulation state is
                    // untouched.
                    Instance.NonSimDebris.Clear();
                    Instance.NonSimEffectsBackground.Clear();
                    Instance.NonSimEffectsPreCentral.Clear();
                    Instance.NonSimEffectsPreForeground.Clear();
                    Instance.NonSimFloatingTexts.Clear();
                    Instance.NonSimPointsLoggedRecently.Clear();
                    break;
                case KeyBind.DebugReloadParticlePatterns:
                    ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "ReloadingParticles" ), ColorMath.Gold );
                    ParticlePatternData.ReadAllExternalConfigurationDataFromDisk();
                    break;
                case KeyBind.OpenDebugMenu:
                    if ( Game.Instance.IsDeveloperMode )
                    {
                        // The same bind toggles the developer window, closing it if it is about to
                        // be drawn and showing it otherwise.
                        if ( DeveloperHijinksWindow.Instance.ShouldBeDrawnNextGUIFrame )
                            DeveloperHijinksWindow.Instance.Close();
                        else
                            DeveloperHijinksWindow.Instance.Show();
                        break;
                    }
                    break;
                case KeyBind.Pause:
                    Instance.DoPauseButtonLogic();
                    break;
                case KeyBind.FastForward:
                    Instance.DoFastForwardButtonLogic( true );
                    break;
                case KeyBind.SlowMotion:
                    // The toggle direction comes from the current requested speed. Exactly 0.25
                    // turns slow motion off (back to 1); any other nonzero speed turns it on.
                    // While paused, DoSlowMotionButtonLogic does nothing.
                    Instance.DoSlowMotionButtonLogic( World.Instance.SimulationSpeedRequestedByPlayer != 0.25f );
                    break;
                case KeyBind.SuperFastForward:
                    Instance.DoSuperFastForwardButtonLogic( true );
                    break;
                case KeyBind.SolarMap_TogglePlanetOverlays:
                    // Both map-overlay toggles are ignored at GameStart and during combat.
                    if ( Instance.RunStatus == RunStatus.GameStart )
                        break;
                    if ( World.Instance.CurrentCombat != null )
                        break;

                    Instance.DisplayingExtraSolarMapData = !Instance.DisplayingExtraSolarMapData;
                    break;
                case KeyBind.SolarMap_TogglePlanetSidebar:
                    if ( Instance.RunStatus == RunStatus.GameStart )
                        break;
                    if ( World.Instance.CurrentCombat != null )
                        break;

                    if ( World.Instance.CurrentOverlay == OverlayType.AdvancedNodeDetails )
                        World.Instance.CurrentOverlay = OverlayType.None;
                    else
                        World.Instance.CurrentOverlay = OverlayType.AdvancedNodeDetails;
                    break;
                case KeyBind.BuyRepairs:
                    // Repairs are queued only outside combat and only when GetHomeFleetDockedNode
                    // finds a node. Repeated presses before the queue is processed still add a
                    // single use, because of the queued-use check.
                    if ( World.Instance.CurrentCombat != null )
                        return;

                    MetaMapNode node = World.Instance.GetHomeFleetDockedNode( false, true );
                    if ( node == null )
                        return;
                    if ( Instance.GetHasQueuedAbilityUses( AbilityType.BuyRepairs ) )
                        return;
                    Instance.QueueAbilityUse( QueuedAbilityUse.Create( AbilityType.BuyRepairs ) );
                    break;
                case KeyBind.ToggleMinimapSize:
                    // Size cycles Small, Medium, Large, then back to Small. Settings are saved to
                    // disk on every press.
                    switch ( Instance.GameSettings.MinimapSize )
                    {
                        case MinimapSize.Small:
                            Instance.GameSettings.MinimapSize = MinimapSize.Medium;
                            break;
                        case MinimapSize.Medium:
                            Instance.GameSettings.MinimapSize = MinimapSize.Large;
                            break;
                        case MinimapSize.Large:
                            Instance.GameSettings.MinimapSize = MinimapSize.Small;
                            break;
                    }
                    Instance.GameSettings.SaveToDisk();
                    break;
                case KeyBind.ToggleMinimapMode:
                    // Mode alternates between Normal and ColorByTeams, and the setting is saved on
                    // each press.
                    switch ( Instance.GameSettings.MinimapMode )
                    {
                        case MinimapMode.Normal:
                            Instance.GameSettings.MinimapMode = MinimapMode.ColorByTeams;
                            break;
                        case MinimapMode.ColorByTeams:
                            Instance.GameSettings.MinimapMode = MinimapMode.Normal;
                            break;
                    }
                    Instance.GameSettings.SaveToDisk();
                    break;
                case KeyBind.ShowShipDetailedStats:
                    break;
                
                //DEFAULT KEYS!
                
                case KeyBind.Ingame_ConfirmOrAction2_UKB1:
                    // Confirm goes first to the window taking keyboard input. Failing that, it is
                    // offered to each visible window in AllWindows order, and the first one
                    // returning true consumes it.
                    if ( ZenmevelGUIManager.Instance.WindowTakingKeyboardInput != null )
                        ZenmevelGUIManager.Instance.WindowTakingKeyboardInput.HandleKeyboardNavigation( Bind );
                    else
                    {
                        bool handled = false;
                        for ( int i = 0; i < ZenmevelGUIManager.Instance.AllWindows.Count; i++ )
                        {
                            AbstractZenmevelWindow window = ZenmevelGUIManager.Instance.AllWindows[i];
                            if ( !window.ShouldBeDrawnNextGUIFrame )
                                continue;
                            if ( window.HandleKeyboardNavigation( Bind ) )
                            {
                                handled = true;
                                break;
                            }
                        }
                        if ( handled )
                            break;

                        // When no window used it, a press outside GameStart is stored with its
                        // source in DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress,
                        // indexed by the bind's integer value.
                        if ( Game.Instance.RunStatus != RunStatus.GameStart )
                        {
                            Game.Instance.DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[ (int)KeyBind.Ingame_ConfirmOrAction2_UKB1 ] = Source;
                        }
                    }
                    break;
                case KeyBind.OpenMenuSlashCancel:
                    AbstractZenmevelWindow window2 = ZenmevelGUIManager.Instance.GetWindowThatIsTakingKeyboardInput();
                    // Cancel goes to the window taking keyboard input if there is one. Otherwise
                    // each visible window is tried in AllWindows order until one returns true. If
                    // none handles it, the press has no effect.
                    if ( ZenmevelGUIManager.Instance.WindowTakingKeyboardInput != null )
                    {
                        if ( ZenmevelGUIManager.Instance.WindowTakingKeyboardInput.HandleKeyboardNavigation( Bind ) )
                            break;
                    }
                    else
                    {
                        bool handled = false;
                        for ( int i = 0; i < ZenmevelGUIManager.Instance.AllWindows.Count; i++ )
                        {
                            AbstractZenmevelWindow window = ZenmevelGUIManager.Instance.AllWindows[i];
                            if ( !window.ShouldBeDrawnNextGUIFrame )
                                continue;
                            if ( window.HandleKeyboardNavigation(
                                Game.Instance.RunStatus == RunStatus.GameStart ? Bind : KeyBind.OpenMenuSlashCancel ) )
                            {
                                handled = true;
                                break;
                            }
                        }
                        if ( handled )
                            break;
                    }
                    break;
                case KeyBind.Ingame_StopMovement_UKB1:
                    // Does nothing at GameStart. In combat it clears the player ship's flock
                    // orders and resets LastDestinationFrom to Normal. Outside combat it clears
                    // the home fleet node's destination and zeroes its offset.
                    if ( Game.Instance.RunStatus != RunStatus.GameStart )
                    {
                        if ( World.Instance.CurrentCombat != null )
                        {
                            Ship Ship = World.Instance.CurrentCombat.PlayerShip;
                            if ( Ship != null )
                            {
                                Ship.Flock.LastDestinationFrom = LastDestinationFromType.Normal;
                                Ship.Flock.ClearOrders();
                            }
                        }
                        else
                        {
                            MetaMapNode fleetNode = World.Instance.GetHomeFleet();
                            if ( fleetNode != null )
                            {
                                fleetNode.SetDestination( null );
                                fleetNode.SetDestinationOffset( 0, 0, false, false );
                            }
                        }
                    }
                    break;
                case KeyBind.UseSpecialAbility1_UKB1:
                case KeyBind.UseSpecialAbility2_UKB1:
                case KeyBind.UseSpecialAbility3_UKB1:
                case KeyBind.UseSpecialAbility4_UKB1:
                case KeyBind.UseSpecialAbility5_UKB1:
                case KeyBind.UseSpecialAbility6_UKB1:
                    // Ability binds act only in combat. They map in order to special-ability slots
                    // 0 through 5.
                    if ( World.Instance.CurrentCombat == null )
                        break;
                    int nthSlot = 0;
                    switch ( Bind )
                    {
                        case KeyBind.UseSpecialAbility1_UKB1: nthSlot = 0; break;
                        case KeyBind.UseSpecialAbility2_UKB1: nthSlot = 1; break;
                        case KeyBind.UseSpecialAbility3_UKB1: nthSlot = 2; break;
                        case KeyBind.UseSpecialAbility4_UKB1: nthSlot = 3; break;
                        case KeyBind.UseSpecialAbility5_UKB1: nthSlot = 4; break;
                        case KeyBind.UseSpecialAbility6_UKB1: nthSlot = 5; break;
                    }

                    ShipSystem systemForSlot = World.Instance.CurrentCombat.PlayerShip.GetNthSpecialAbility( nthSlot );
                    if ( systemForSlot == null )
                        break;

                    // OriginPoint.X carries the system's index in PlayerShip.Systems.
                    // Player-directed weapons are the exception and use their index among
                    // direct-fire weapons. For example, if slot 2 holds a drone bay at Systems
                    // index 7, the third ability bind queues DeployDrone with OriginPoint.X of 7.
                    int originPointX =  World.Instance.CurrentCombat.PlayerShip.Systems.IndexOf( systemForSlot );
                    AbilityType queuedType = AbilityType.None;
                    switch ( systemForSlot.TypeData.Category )
                    {
                        case ShipSystemCategory.Weapon: queuedType = AbilityType.AuthorizeWeaponToFire; break;
                        case ShipSystemCategory.DirectUseSystem: queuedType = AbilityType.UseDirectUseSystem; break;
                        case ShipSystemCategory.PlayerDirectedWeapon:
                            queuedType = AbilityType.SwitchPlayerDirectedWeapon;
                            originPointX = World.Instance.CurrentCombat.PlayerShip.GetIndexOfDirectFireWeapon( systemForSlot );
                            break;
                        case ShipSystemCategory.DroneBay: queuedType = AbilityType.DeployDrone; break;
                    }

                    // Systems whose category is not one of the four listed queue nothing.
                    if ( queuedType == AbilityType.None )
                        break;

                    QueuedAbilityUse use = QueuedAbilityUse.Create( queuedType );
                    use.OriginPoint.X = originPointX;
                    Game.Instance.QueueAbilityUse( use );

                    break;
                case KeyBind.CycleWeaponLeft_UKB1:
                    if ( World.Instance.CurrentCombat == null )
                        break;
                    // The index wraps over 0 to 2, three weapons. Cycling left from 0 gives 2, and
                    // cycling right from 2 gives 0.
                    World.Instance.HomeFleet.CurrentDirectFireWeaponIndex--;
                    if ( World.Instance.HomeFleet.CurrentDirectFireWeaponIndex < 0 )
                        World.Instance.HomeFleet.CurrentDirectFireWeaponIndex = 2;//since it is zero based
                    break;
                case KeyBind.CycleWeaponRight_UKB1:
                    if ( World.Instance.CurrentCombat == null )
                        break;
                    World.Instance.HomeFleet.CurrentDirectFireWeaponIndex++;
                    if ( World.Instance.HomeFleet.CurrentDirectFireWeaponIndex > 2 )
                        World.Instance.HomeFleet.CurrentDirectFireWeaponIndex = 0;//since it is zero based
                    break;
            }
        }
        catch ( Exception e )
        {
            // Logs the failing bind and source with the exception text at displayed verbosity, so
            // one bad bind does not stop later input.
            ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Bind:" + Bind + " Source:" + Source + " \n" + e.ToString(), Verbosity.Displayed );
        }
    }

    /// <summary>
    /// Records a bind as held each time it is reported. On the frame a keyboard key is first
    /// pressed (GetKeyDown true for either bound key), the puzzle log is skipped, since
    /// OnKeyDownFirst already logged it. Non-keyboard sources are always logged here.
    /// PositiveMagnitude plays no part in the result.
    /// </summary>
    public void LogKeyDown(KeyBind Bind, InputSource Source, float PositiveMagnitude)
    {
        InputBindings.InputKeyBinding binding = this.GameSettings.Bindings.Bindings[ Bind ];
        if ( Source != InputSource.Keyboard || !( Input.GetKeyDown( binding.KeyboardKey1 ) || Input.GetKeyDown( binding.KeyboardKey2 ) ) )
            InputHandling.Instance.LogKeyDown( Bind ); //held-key state of the puzzle game; on a key's first press, OnKeyDownFirst logs it
        if ( ShouldDisableInput )
            return;
        if ( Game.Instance.GetIsCutsceneOrNarrativeActive() )
            return;

        // The control mode follows the latest keyboard or gamepad source. Any other source leaves
        // it unchanged.
        if ( Source == InputSource.Keyboard )
            Game.Instance.GameSettings.CurrentControlMode = ControlMode.KeyboardAction;
        else if ( Source == InputSource.Gamepad )
            Game.Instance.GameSettings.CurrentControlMode = ControlMode.GamepadAction;

        // Each slot holds the source of a held bind, indexed by the bind's integer value. DoZoom
        // treats InputSource.None as not held.
        this.ActiveKeyBinds[(int)Bind] = Source;
    }

    /// <summary>
    /// The wheel is offered in priority order: an expanded dropdown, then the first visible window
    /// that takes it. Any open window counted by GetHasOpenWindow then blocks zooming. Zooming
    /// happens only while Running or Paused, and by exactly one tick. Only the sign of the delta
    /// matters: negative zooms out, zero or positive zooms in.
    /// </summary>
    public void MouseWheel( float MouseWheelDelta )
    {
        if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null )
        {
            ZenmevelGUIManager.Instance.ExpandedDropdown.HandleMouseWheel( MouseWheelDelta );
            return;
        }

        for ( int i = 0; i < ZenmevelGUIManager.Instance.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow window = ZenmevelGUIManager.Instance.AllWindows[i];
            if ( !window.ShouldBeDrawnNextGUIFrame )
                continue;
            if ( window.TryHandleMouseWheelInternal( MouseWheelDelta ) )
                return;
        }
        if ( ZenmevelGUIManager.Instance.GetHasOpenWindow( false, true, true ) )
            return;

        if ( Game.Instance.RunStatus != RunStatus.Running && Game.Instance.RunStatus != RunStatus.Paused )
            return;//nothing to do

        this.DoZoom(1, MouseWheelDelta<0, true, Game.Instance.GameSettings.WheelZoomSpeed);
    }
    #endregion
    #region Zoom
    /// <summary>
    /// Maps zoom requests onto a fixed descending table of levels rather than scaling freely. The
    /// table is built lazily and rebuilt whenever ZoomIncrements changes. It has ZoomIncrements + 1
    /// entries, starts at 1 and falls in three bands that use progressively more entries.
    /// </summary>
    private void DoZoom(int Ticks, bool ZoomOut, bool CenterZoom, float Speed)
    {
        if ( zoomTable == null || this.lastZoomTableIncrements != Game.Instance.GameSettings.ZoomIncrements )
        {
            zoomTable = new float[Game.Instance.GameSettings.ZoomIncrements + 1];
            this.lastZoomTableIncrements = Game.Instance.GameSettings.ZoomIncrements;
            // With ZoomIncrements 29 the table has 30 entries: first is 5, second 10, third 15.
            // Entries 0 to 5 fall in 5 steps of firstIncrement, and the next 10 steps use
            // secondIncrement. The last 15 use thirdIncrement, so each band spreads its drop over
            // the number of steps it divides by.
            int first = zoomTable.Length / 6;
            int second = first * 2;
            int third = first * 3;
            FInt firstIncrement = ( FInt.FromParts( 1, 0 ) - FInt.FromParts( 0, 400 ) ) / first;
            FInt secondIncrement = ( FInt.FromParts( 0, 400 ) - FInt.FromParts( 0, 150 ) ) / second;
            FInt thirdIncrement = ( FInt.FromParts( 0, 150 ) - FInt.FromParts( 0, 8 ) ) / third;

            // Clamping the smaller increments to FInt.Smallest keeps them from being zero, so
            // those bands never stand still between neighbouring entries.
            if ( secondIncrement < FInt.Smallest )
                secondIncrement = FInt.Smallest;
            if ( thirdIncrement < FInt.Smallest )
                thirdIncrement = FInt.Smallest;

            float fullMaxZoom = 1f;

            for ( int i = 0; i < zoomTable.Length; i++ )
            {
                zoomTable[i] = fullMaxZoom;
                if ( i < first )
                    fullMaxZoom -= firstIncrement.ToFloatNonSim();
                else if ( i < third )
                    fullMaxZoom -= secondIncrement.ToFloatNonSim();
                else
                    fullMaxZoom -= thirdIncrement.ToFloatNonSim();

                // Values never drop below FullMaxZoom. Forcing the value set at the second-to-last
                // index means the final entry is exactly FullMaxZoom, so zooming all the way out
                // lands on it.
                if ( fullMaxZoom < FullMaxZoom || i >= zoomTable.Length - 2 )
                    fullMaxZoom = FullMaxZoom;
            }
            
        }
        float currentZoom = GetAdditiveZoom( !ZoomOut );
        
        // The table is descending, so the first entry at or below the current zoom is the nearest
        // step not larger than it. For example, with neighbouring entries 0.5 and 0.45 and a
        // current zoom of 0.47, the step of 0.45 is chosen.
        int closestZoomStep = 0;
        for ( int i = 0; i < zoomTable.Length; i++ )
        {
            if ( zoomTable[i] == currentZoom )
            {
                closestZoomStep = i;
                break;
            }
            else if ( zoomTable[i] < currentZoom )
            {
                closestZoomStep = i;
                break;
            }
        }
        // While the bind in the MarkAllLocalMessagesAsNew slot is held, each wheel notch moves two
        // steps.
        if ( this.ActiveKeyBinds[(int)KeyBind.MarkAllLocalMessagesAsNew] != InputSource.None )
            Ticks *= 2;

        // Zooming out moves toward higher indices, where the values are smaller.
        if ( ZoomOut )
            closestZoomStep += Ticks;
        else
            closestZoomStep -= Ticks;
        // The step is clamped to the table. SetZoomWithSpeed is called only when the result
        // differs from Zoom, so at either end nothing is requested.
        if ( closestZoomStep < 0 )
            closestZoomStep = 0;
        else if ( closestZoomStep >= zoomTable.Length )
            closestZoomStep = zoomTable.Length - 1;
        currentZoom = zoomTable[closestZoomStep];

        if ( currentZoom != Zoom )
            SetZoomWithSpeed( currentZoom, false, CenterZoom, Speed );
    }

    public ZenmevelPoint PointFromCursor( ZenmevelPoint P )
    {
        return PointFromCursor( P.X, P.Y );
    }
    /// <summary>
    /// Converts screen to world: divide by Zoom, then add the viewport offset. With Zoom 0.5,
    /// ViewportX 100 and screen X 40, the result is 40 / 0.5 + 100 = 180. PointToCursor inverts
    /// this up to rounding.
    /// </summary>
    public ZenmevelPoint PointFromCursor( int X, int Y )
    {
        return ZenmevelPoint.Create(
            GetWorldDistanceFromScreenDistance( X ) + this.ViewportX,
            GetWorldDistanceFromScreenDistance( Y ) + this.ViewportY );
    }
    public int GetWorldDistanceFromScreenDistance( int Distance )
    {
        // Math.Round uses its default midpoint rule, rounding halves to even, so 2.5 becomes 2.
        return (int) Math.Round( Distance / this.Zoom );
    }
    public ZenmevelPoint PointToCursor( ZenmevelPoint P )
    {
        ZenmevelPoint point = PointToCursor( P.X, P.Y );
        return ZenmevelPoint.Create( point.X, point.Y );
    }
    /// <summary>
    /// Continuing the example above, world X 180 gives (180 - 100) * 0.5 = 40.
    /// </summary>
    public ZenmevelPoint PointToCursor( int X, int Y )
    {
        //  Here we account for viewport position, and then multiply by zoom level to get
        //  screen coordinates        
        X = X - this.ViewportX;
        Y = Y - this.ViewportY;

        X = (int) Math.Round( X * this.Zoom );
        Y = (int) Math.Round( Y * this.Zoom );

        return ZenmevelPoint.Create( X, Y );
    }
    /// <summary>
    /// XToCursor and YToCursor apply the same math as PointToCursor to a single axis.
    /// </summary>
    public int XToCursor( int X )
    {
        X = X - this.ViewportX;
        X = (int) Math.Round( X * this.Zoom );
        return X;
    }
    public int YToCursor( int Y )
    {
        Y = Y - this.ViewportY;
        Y = (int) Math.Round( Y * this.Zoom );
        return Y;
    }

    #endregion
    #region Miscellaneous Debug Tools

    /// <summary>
    /// Writes a CSV with two tables and does nothing at GameStart. The first table has one row per
    /// planet: name, owner type and one column per RCIBarType. After a blank line, the second has
    /// one row per planet and event type pair whose likelihood is above zero. Both loops step their
    /// enum up to Count, so the members must stay contiguous from the starting member.
    /// </summary>
    private void DoExportEventsSpreadsheet()
    {
        if ( Game.Instance.RunStatus == RunStatus.GameStart )
            return;

        // The temporary buffer must be released after use. The finally makes sure that happens
        // even when building or writing the file throws.
        ZenmevelCharacterBuffer buffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
        try
        {
            buffer.Add( "Planet" );
            buffer.Add( "," ).Add( "Race" );
            for ( RCIBarType rci = RCIBarType.Economic; rci < RCIBarType.Count; rci++ )
            {
                buffer.Add( "," ).Add( rci.ToString() );
            }

            World.Instance.DoForPlanets( delegate ( MetaMapNode node )
            {
                buffer.Add( Environment.NewLine );
                buffer.Add( node.Name );
                buffer.Add( "," ).Add( node.Owner.Type.ToString() );
                for ( RCIBarType rci = RCIBarType.Economic; rci < RCIBarType.Count; rci++ )
                {
                    buffer.Add( "," ).Add( node.GetRCIValue( rci ) );
                }
            } );

            buffer.Add( Environment.NewLine );
            buffer.Add( Environment.NewLine );
            buffer.Add( "Planet" );
            buffer.Add( "," ).Add( "Race" );
            buffer.Add( "," ).Add( "EventType" );
            buffer.Add( "," ).Add( "Likelihood" );
            World.Instance.DoForPlanets( delegate ( MetaMapNode node )
            {
                for ( NodeEventType eventType = NodeEventType.PatritotismRises; eventType < NodeEventType.Count; eventType++ )
                {
                    int likelihood = eventType.GetData().GetLikelihoodFor( node );
                    if ( likelihood <= 0 )
                        continue;

                    buffer.Add( Environment.NewLine );
                    buffer.Add( node.Name );
                    buffer.Add( "," ).Add( node.Owner.Type.ToString() );
                    buffer.Add( "," ).Add( eventType.ToString() );
                    buffer.Add( "," ).Add( likelihood );
                }
            } );

            ClearErrorFileIfExists( "EventsExport.csv" );
            Configuration.WriteToInfoFile( "EventsExport.csv", buffer.ToString(), false, -1 );
        }
        finally
        {
            ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
        }
    }
    #endregion

    #region Speed

    /// <summary>
    /// Speed changes are queued as ChangeSimulationSpeed uses rather than applied immediately. In a
    /// non-simulation combat that has not started, a press first queues the start of combat. While
    /// not paused, it stops there, per the existing note. Otherwise it toggles: a nonzero requested
    /// speed becomes 0, and 0 becomes 1.
    /// </summary>
    public void DoPauseButtonLogic()
    {
        if ( World.Instance.GetIsInNonSimulationCombat() && !World.Instance.CurrentCombat.HasCombatStarted )
        {
            QueuedAbilityUse use = QueuedAbilityUse.Create( AbilityType.StartCombatAfterLookingAround );
            Instance.QueueAbilityUse( use );

            if ( World.Instance.SimulationSpeedRequestedByPlayer != 0 )
                return; //the slow-start in non-sim combats don't actually start until you unpause, so we don't want this to toggle
        }
        Instance.PlaySound( "Pause", SoundType.Interface );
        float nonSimStandardSpeed = World.Instance.GetIsInNonSimulationCombat() ? 1f : 1f;
        QueuedAbilityUse use2 = QueuedAbilityUse.Create( AbilityType.ChangeSimulationSpeed );
        use2.FloatMagnitude = World.Instance.SimulationSpeedRequestedByPlayer != 0 ? 0 : nonSimStandardSpeed;
        Instance.QueueAbilityUse( use2 );
    }

    /// <summary>
    /// Does nothing while paused (requested speed 0). On asks for 2.1 in non-simulation combat and
    /// 6 elsewhere, and off asks for 1. The bind handler always passes true.
    /// </summary>
    public void DoFastForwardButtonLogic( bool TurnOn )
    {
        if ( World.Instance.SimulationSpeedRequestedByPlayer == 0 )
            return;

        float nonSimStandardSpeed = World.Instance.GetIsInNonSimulationCombat() ? 1f : 1f;
        float nonSimDoubleSpeed = World.Instance.GetIsInNonSimulationCombat() ? 2.1f : 6f;
        QueuedAbilityUse use = QueuedAbilityUse.Create(AbilityType.ChangeSimulationSpeed  );
        use.FloatMagnitude = TurnOn ? nonSimDoubleSpeed : nonSimStandardSpeed;
        Instance.QueueAbilityUse( use );
    }

    /// <summary>
    /// Does nothing while paused. On asks for 0.25 and off asks for 1, in or out of combat.
    /// </summary>
    public void DoSlowMotionButtonLogic( bool TurnOn )
    {
        if ( World.Instance.SimulationSpeedRequestedByPlayer == 0 )
            return;

        float nonSimStandardSpeed = 1;
        float nonSimSlomoSpeed = 1 / 4f;
        QueuedAbilityUse use = QueuedAbilityUse.Create( AbilityType.ChangeSimulationSpeed );
        use.FloatMagnitude = TurnOn ? nonSimSlomoSpeed : nonSimStandardSpeed;
        Instance.QueueAbilityUse( use );
    }

    /// <summary>
    /// Does nothing while paused. On asks for 6.3 in non-simulation combat and 48 elsewhere, and
    /// off asks for 1.
    /// </summary>
    public void DoSuperFastForwardButtonLogic( bool TurnOn )
    {
        if ( World.Instance.SimulationSpeedRequestedByPlayer == 0 )
            return;

        float nonSimStandardSpeed = World.Instance.GetIsInNonSimulationCombat() ? 1f : 1f;
        float nonSimSuperFastForwardSpeed = World.Instance.GetIsInNonSimulationCombat() ? 6.3f : 48f;
        QueuedAbilityUse use = QueuedAbilityUse.Create( AbilityType.ChangeSimulationSpeed );
        use.FloatMagnitude = TurnOn ? nonSimSuperFastForwardSpeed : nonSimStandardSpeed;
        Instance.QueueAbilityUse( use );
    }
    #endregion

    #region Run Status: End Turn Voting
    /// <summary>
    /// StartWithdraw is queued only from the confirm callback, so cancelling the popup queues
    /// nothing.
    /// </summary>
    public void DoWithdrawButtonLogic()
    {
        ConfirmPopup.Instance.Show( Language.Current.GetValue( "ConfirmPopup_WithdrawHeader" ),
            Language.Current.GetValue( "ConfirmPopup_WithdrawBody" ),
        delegate ( bool forceable )
        {
            QueuedAbilityUse use = QueuedAbilityUse.Create( AbilityType.StartWithdraw );
            Instance.QueueAbilityUse( use );
        },
        null );
    }

    public void EnableStandardCloseButton( UnityRenderer R, int Left, int Top, RawGUIMouseEventHandler ClickDelegate, RawGUIMouseEventHandler NonEventDelegate )
    {
        // Forwards with GUI_LowestFreestandingStuffUnsorted as the default draw layer.
        EnableStandardCloseButton( R, Left, Top, ClickDelegate, NonEventDelegate, DrawLayer.GUI_LowestFreestandingStuffUnsorted );
    }
    public void EnableStandardCloseButton( UnityRenderer R, int Left, int Top, RawGUIMouseEventHandler ClickDelegate, RawGUIMouseEventHandler NonEventDelegate, DrawLayer Layer )
    {
    }
    public void CheckForLogicWhenNoMouseButtonIsBeingHeld()
    {
    }
    #endregion
    #region Networking
        
    public void DoNetworkHandling()
    {
        NetworkHandling.Instance.DoNetworkHandling();
    }

    /// <summary>
    /// Ignored at GameStart. Otherwise the account is found by connection index and left to handle
    /// its own disconnect. An unknown index does nothing.
    /// </summary>
    public void ServerHasDisconnectedClient( int PlayerNumber, int ConnectionIndex )
    {
        if ( Instance.RunStatus == RunStatus.GameStart )
            return;
        PlayerAccount account = World.Instance.GetPlayerAccountByConnectionIndex( ConnectionIndex );
        if ( account != null )
        {
            account.HandleAccountHasDisconnected();
        }
    }
    public void ClientDisconnectedFromServer( string Message )
    {
        // GameOngoing must be read first, because SetRunStatus and SetProcessMode below overwrite
        // the values it depends on.
        bool GameOngoing = Instance.ProcessMode == ProcessMode.MultiplayerClient && Instance.RunStatus != RunStatus.GameStart;
        
        // The game loop is unfrozen and all game state cleared before returning to GameStart as
        // single player or host. The client wrapper is then shut down and the main menu shown.
        FreezeGameLoop = false;
        ClearAllTraceOfExistingGame();
        Game.Instance.DisconnectedFromServer = true;
        Instance.SetRunStatus( RunStatus.GameStart );
        Instance.SetProcessMode( ProcessMode.SinglePlayerOrMultiplayerHost );
        NetworkClientWrapper.Instance.ShutDown( false );
        MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        // The popup says the connection failed when no game was in progress, or that the client
        // was disconnected otherwise. The server's message is appended on a new line.
        if ( !GameOngoing )
            Instance.ShowModelessPopup( Language.Current.GetValue( "ConnectionFailedT" ), Language.Current.GetValue( "ConnectionFailed1" ) +
                "\n" + Message );
        else
            Instance.ShowModelessPopup( Language.Current.GetValue( "DisconnectedT" ), Language.Current.GetValue( "Disconnected1" ) +
                "\n" + Message );
    }
    #endregion
}
