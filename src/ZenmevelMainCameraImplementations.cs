using UnityEngine;
using System;

public static class ZenmevelMainCameraImplementations {
    /// <summary>
    /// Per-frame order: mouse, startup, streaming, resize, multi-stage work, log callback, init,
    /// delta time, input, simulation, display. Each try block lets the later steps still run when
    /// one step throws.
    /// </summary>
    public static void MainUpdateLogic() {
        ZenmevelMouseInput.Instance.UpdateMouseLocationFromUpdate();
        // Once an error is flagged, everything after the mouse update is skipped every frame.
        if ( MainCameraLogic.Instance.HasHadError )
            return;
        //a not-ideal execution order fix for Unity
        if ( !MainCameraLogic.HasStarted )
            MainCameraLogic.Instance.Proxy_StartInternal();

        if ( Game.Instance == null )
            return;

        Game.Instance.UpdateStreaming();

        //force the camera clear flags so that the camera doesn't for some reason reset them
        if ( Game.Instance.MainCameraCamera.clearFlags != CameraClearFlags.SolidColor )
            Game.Instance.MainCameraCamera.clearFlags = CameraClearFlags.SolidColor;

        try {
            int newActualWidth = Mathf.CeilToInt( MainCameraLogic.Instance.camera.pixelWidth );
            int newActualHeight = Mathf.CeilToInt( MainCameraLogic.Instance.camera.pixelHeight );
            if ( Game.Instance.ActualWidth != newActualWidth || Game.Instance.ActualHeight != newActualHeight ) {
                Game.Instance.ActualWidth = newActualWidth;
                Game.Instance.ActualHeight = newActualHeight;
                GameDisplay.Instance.ActualWidth = newActualWidth;
                GameDisplay.Instance.ActualHeight = newActualHeight;

                // The offsets centre a 1024×720 area. For example, 1920×1080 gives offsets 448 and
                // 180, and a smaller window gives negative offsets.
                Game.Instance.GameUnitsOffsetX = ( Game.Instance.ActualWidth - 1024) / 2;    
                Game.Instance.GameUnitsOffsetY = ( Game.Instance.ActualHeight - 720) / 2;
            }

            // Runs every frame, not only when the size changes.
            Game.Instance.SetOrthographicPerfect();
        } catch ( Exception e ) {
            Log("FixedUpdate: " + e, e.StackTrace, LogType.Error, e);
        }

        if ( Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None ) {
            Game.Instance.ContinueMultiStageProcess();

            // While a multi-stage process runs, music and ambience are paused again on every
            // frame.
            if (Game.Instance.currentMusic != null)
                Game.Instance.currentMusic.Pause(0.2f);
            if (Game.Instance.currentAmbientTrack != null)
                Game.Instance.currentAmbientTrack.Pause(0.2f);
        }

        if ( Game.numberOfFrames < 4 ) {
            Game.numberOfFrames++;
            //two frames isn't quite enough to error. Only do there to catch 2 errors, so three frames into the game, it'll all be in place
            //to log any issues
            MainCameraLogic.Instance.Proxy_RegisterLogCallback();
        }

        if ( !Game.Instance.HasStartedInit ) {
            Game.Instance.InitializeGame();
        }

        // Captured before the simulation step, so the display logic compares against the count
        // from the start of this frame.
        int wasRemainingItems = Game.Instance.RemainingItems;
        // A skipped step keeps its delta. For example, three frames of 0.004 s add up to 0.012 s,
        // and that third frame runs one step.
        if ( !Game.Instance.LastStepWasSkippedDueToGameDeltaTimeBeingTooSmall )
            Game.Instance.GameDeltaTime = 0;
        Game.Instance.GameDeltaTime += Time.deltaTime;

        if ( Game.Instance.GameDeltaTime < 0.01f ) {
            Game.Instance.LastStepWasSkippedDueToGameDeltaTimeBeingTooSmall = true;
        } else { 
            Game.Instance.LastStepWasSkippedDueToGameDeltaTimeBeingTooSmall = false;
        }

        // Input is handled before the early return, so it runs even on skipped steps. For the
        // first 20 OnGUI calls after focus returns, input is cleared instead of read.
        if ( Game.OnGUICallsSinceApplicationLastGotFocus > 20 ) {
            Game.Instance.CanDoFullInputCheck = InputHandling.Instance.CanDoFullInputCheck = true;
            Game.Instance.CheckInput();
        } else {
            Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
        }

        if ( Game.Instance.LastStepWasSkippedDueToGameDeltaTimeBeingTooSmall ) {
            return;
        }

        bool rawAnimations = true; 
        if ( Game.Instance.NumberOfDebuggingStepsRemaining == 0 )
            rawAnimations = false; //if the debugging steps are set to zero, then that means that we are being told to only sim one
        // A positive count runs fixed-size steps of DebuggingStepGameDeltaTime and counts down. A
        // negative count leaves normal play.
        if ( Game.Instance.NumberOfDebuggingStepsRemaining > 0 ) {
            Game.Instance.NumberOfDebuggingStepsRemaining--;
            Game.Instance.GameDeltaTime = Game.Instance.DebuggingStepGameDeltaTime;
        }
         
        Game.Instance.UpdateNonFixedAnimations();
        // The repaint accumulator gets the delta before the cap below is applied.
        ZenmevelGUIManager.Instance.DeltaTimeSinceLastRepaint += Game.Instance.GameDeltaTime;

        //since we don't update physics here, if we ever pausehang we can end up with a massive time differential differential between two frames; this
        //could cause errors inside the simulation code, so we cap it
        if (Game.Instance.GameDeltaTime > 0.666f)
            Game.Instance.GameDeltaTime = 0.666f;

        try {
            if ( rawAnimations )
                Game.Instance.ProcessSimStep();
        } catch ( Exception e ) {
            Log("FixedUpdate: " + e, e.StackTrace, LogType.Error, e);
        }

        //this updates things like cursor position and the mouse scroll wheel
        try {
            // LoadingItems holds the peak remaining count while loading and drops to 0 once
            // nothing remains. The display runs in its loading form meanwhile.
            if ( Game.Instance.LoadingItems > 0 || wasRemainingItems > 100 ) {
                if (Game.Instance.LoadingItems < wasRemainingItems)
                    Game.Instance.LoadingItems = wasRemainingItems;
                if (wasRemainingItems == 0)
                    Game.Instance.LoadingItems = 0;
                Game.Instance.UpdateDisplay(false);
            } else {
                Game.Instance.LoadingItems = 0;
                Game.Instance.UpdateDisplay(true);
            }
        } catch ( Exception e ) {
            Log("Update: " + e, e.StackTrace, LogType.Error, e);
        }
    }

    private static void Log(string LogString, string StackTrace, LogType Type, Exception Cause) {
        MainCameraLogic.Instance.LogWritten(LogString, StackTrace, Type, Cause);
    }
}
