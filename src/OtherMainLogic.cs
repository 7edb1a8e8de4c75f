/*
 * Runs the program's frame lifecycle from a Unity camera object. Start only registers the log
 * callback and background settings, and the one-time setup of sprite size lists, shaders, sound
 * objects and camera clearing waits until StartInternal is called through its proxy. After that,
 * OnGUI, Update and OnPostRender feed the game's GUI, update and delayed-render passes. Update and
 * OnPostRender share counters on Game to infer focus: OnPostRender resets the update count, and a
 * third Update with no render in between marks the application unfocused. Caught exceptions and
 * Unity errors go through LogWritten, which drops plain logs and warnings and writes the rest to
 * error files.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Instance is set in both Start and StartInternal. HasStarted is static, so startup is gated once
/// per process rather than once per component.
/// </summary>
public class MainCameraLogic : MonoBehaviour
{
    public GUIStyle StyleLightNormal, StyleLightNormalNowrap, StyleLightSmall, StyleBlackSemiSmall, StyleBlackSmall, StyleBlackTiny, StyleBlackSemiTiny, StyleChatText, StyleBlackNormal, StyleBlackMedium, StyleBlackBig;

    /// <summary>
    /// Handed to the GUI manager on every OnGUI pass that reaches the drawing step.
    /// </summary>
    public GUISkin CurrentSkin;

    public static MainCameraLogic Instance;
    public ScreenBackRect BackRect = new ScreenBackRect();
    /// <summary>
    /// Set before StartInternal's try block, so setup that throws partway still counts as started
    /// and is not attempted again.
    /// </summary>
    public static bool HasStarted = false;
    /// <summary>
    /// Read by StartInternal and OnGUI; when true, it blocks both startup and all GUI work.
    /// </summary>
    public  bool HasHadError;

    /// <summary>
    /// Outside the editors, each distinct Unity message is logged only the first time. In the
    /// editors every message is added and logged, so repeats show up.
    /// </summary>
    private readonly List<string> errorMessagesReceivedFromUnityDuringThisExecution = new List<string>();

    void Start()
    {
        Instance = this;

        // Registered here and again in OnEnable because the order of the two calls depends on
        // execution ordering.
        RegisterLogCallback();

        // Keeps Update and rendering running while the window is in the background, which the
        // focus counters below rely on.
        Application.runInBackground = true;
        Application.backgroundLoadingPriority = ThreadPriority.High;
    }

    void OnEnable()
    {
        //because we could be enabled AFTER Start, depending on execution ordering priority, so the Start() call would fail to find the registered callback function
        RegisterLogCallback();
    }
    /// <summary>
    /// Unity keeps a single log handler, so registering again replaces it rather than adding a
    /// second one, and calling this from both Start and OnEnable does not log twice.
    /// </summary>
    private void RegisterLogCallback()
    {
        Application.RegisterLogCallback(this.LogWrittenFromUnity);
    }

    /// <summary>
    /// Public entry points that let outside code reach the private registration and startup
    /// methods.
    /// </summary>
    public void Proxy_RegisterLogCallback()
    {
        RegisterLogCallback();
    }
    public void Proxy_StartInternal()
    {
        StartInternal();
    }
    /// <summary>
    /// Returns at once after the first run or after an error, so calling the proxy repeatedly is
    /// harmless.
    /// </summary>
    private void StartInternal()
    {
        if (HasStarted || HasHadError) return;
        // This goes out as LogType.Log, which LogWritten discards, so the hardware summary appears
        // only in Unity's own log and not in the error files.
        Debug.Log("graphicsShaderLevel:" + SystemInfo.graphicsShaderLevel + "\ngraphicsDeviceID:" + SystemInfo.graphicsDeviceID + "\ngraphicsDeviceName:" + SystemInfo.graphicsDeviceName + "\ngraphicsDeviceVendor:" + SystemInfo.graphicsDeviceVendor + "\ngraphicsDeviceVendorID:" + SystemInfo.graphicsDeviceVendorID + "\ngraphicsDeviceVersion:" + SystemInfo.graphicsDeviceVersion + "\ngraphicsMemorySize:" + SystemInfo.graphicsMemorySize + "\ngraphicsPixelFillrate:" + SystemInfo.graphicsPixelFillrate + "\noperatingSystem:" + SystemInfo.operatingSystem + "\nprocessorCount:" + SystemInfo.processorCount + "\nprocessorType:" + SystemInfo.processorType + "\nsupportsImageEffects:" + SystemInfo.supportsImageEffects + "\nsupportsRenderTextures:" + SystemInfo.supportsRenderTextures + "\nsupportsShadows:" + SystemInfo.supportsShadows + "\nsupportsVertexPrograms:" + SystemInfo.supportsVertexPrograms + "\nsystemMemorySize:" + SystemInfo.systemMemorySize);
        Instance = this;
        HasStarted = true;
        int x;

        try
        {
            Game.Instance.DoFirstFixedUpdateInitialization();

            // Each list gets its full width, half width, full height and half height in that
            // order. For example, sn128x72 is built with (128, 64, 72, 36), and odd halves
            // truncate under integer division.
            Game.Instance.sn2x2 = new SpriteObjectList(2, (2 / 2), 2, (2 / 2));
            Game.Instance.sn4x4 = new SpriteObjectList(4, (4 / 2), 4, (4 / 2));
            Game.Instance.sn4x128 = new SpriteObjectList(4, (4 / 2), 128, (128 / 2));
            Game.Instance.sn8x8 = new SpriteObjectList(8, (8 / 2), 8, (8 / 2));

            Game.Instance.sn10x16 = new SpriteObjectList(10, (10 / 2), 16, (16 / 2));

            Game.Instance.sn16x16 = new SpriteObjectList(16, (16 / 2), 16, (16 / 2));
            Game.Instance.sn16x32 = new SpriteObjectList(16, (16 / 2), 32, (32 / 2));


            Game.Instance.sn24x24 = new SpriteObjectList(24, (24 / 2), 24, (24 / 2));

            Game.Instance.sn32x16 = new SpriteObjectList(32, (32 / 2), 16, (16 / 2));
            Game.Instance.sn32x32 = new SpriteObjectList(32, (32 / 2), 32, (32 / 2));
            Game.Instance.sn32x64 = new SpriteObjectList(32, (32 / 2), 64, (64 / 2));
            Game.Instance.sn32x128 = new SpriteObjectList(32, (32 / 2), 128, (128 / 2));

            Game.Instance.sn48x48 = new SpriteObjectList(48, (48 / 2), 48, (48 / 2));


            Game.Instance.sn54x54 = new SpriteObjectList(54, (54 / 2), 54, (54 / 2));

            Game.Instance.sn84x84 = new SpriteObjectList(84, (84 / 2), 84, (84 / 2));

            Game.Instance.sn64x8 = new SpriteObjectList(64, (64 / 2), 8, (8 / 2));
            Game.Instance.sn64x32 = new SpriteObjectList(64, (64 / 2), 32, (32 / 2));
            Game.Instance.sn64x64 = new SpriteObjectList(64, (64 / 2), 64, (64 / 2));
            Game.Instance.sn64x96 = new SpriteObjectList(64, (64 / 2), 96, (96 / 2));
            Game.Instance.sn64x128 = new SpriteObjectList(64, (64 / 2), 128, (128 / 2));
            Game.Instance.sn64x256 = new SpriteObjectList(64, (64 / 2), 256, (256 / 2));
            Game.Instance.sn64x512 = new SpriteObjectList(64, (64 / 2), 512, (512 / 2));


            Game.Instance.sn96x96 = new SpriteObjectList(96, (96 / 2), 96, (96 / 2));


            Game.Instance.sn112x112 = new SpriteObjectList(112, (112 / 2), 112, (112 / 2));

            Game.Instance.sn128x4 = new SpriteObjectList(128, (128 / 2), 4, (4 / 2));
            Game.Instance.sn128x16 = new SpriteObjectList(128, (128 / 2), 16, (16 / 2));
            Game.Instance.sn128x32 = new SpriteObjectList(128, (128 / 2), 32, (32 / 2));
            Game.Instance.sn128x64 = new SpriteObjectList(128, (128 / 2), 64, (64 / 2));
            Game.Instance.sn128x72 = new SpriteObjectList(128, (128 / 2), 72, (72 / 2));
            Game.Instance.sn128x96 = new SpriteObjectList(128, (128 / 2), 96, (96 / 2));
            Game.Instance.sn128x128 = new SpriteObjectList(128, (128 / 2), 128, (128 / 2));
            Game.Instance.sn128x256 = new SpriteObjectList(128, (128 / 2), 256, (256 / 2));
            Game.Instance.sn128x512 = new SpriteObjectList(128, (128 / 2), 512, (512 / 2));
            Game.Instance.sn128x768 = new SpriteObjectList(128, (128 / 2), 768, (768 / 2));

            Game.Instance.sn146x146 = new SpriteObjectList(146, (146 / 2), 146, (146 / 2));

            Game.Instance.sn180x180 = new SpriteObjectList(180, (180 / 2), 180, (180 / 2));

            Game.Instance.sn192x96 = new SpriteObjectList(192, (192 / 2), 96, (96 / 2));

            Game.Instance.sn200x200 = new SpriteObjectList(200, (200 / 2), 200, (200 / 2));

            Game.Instance.sn256x32 = new SpriteObjectList(256, (256 / 2), 32, (32 / 2));
            Game.Instance.sn256x64 = new SpriteObjectList(256, (256 / 2), 64, (64 / 2));
            Game.Instance.sn256x96 = new SpriteObjectList(256, (256 / 2), 96, (96 / 2));
            Game.Instance.sn256x128 = new SpriteObjectList(256, (256 / 2), 128, (128 / 2));
            Game.Instance.sn256x256 = new SpriteObjectList(256, (256 / 2), 256, (256 / 2));
            Game.Instance.sn256x300 = new SpriteObjectList(256, (256 / 2), 300, (300 / 2));
            Game.Instance.sn256x512 = new SpriteObjectList(256, (256 / 2), 512, (512 / 2));
            Game.Instance.sn256x1024 = new SpriteObjectList(256, (256 / 2), 1024, (1024 / 2));

            Game.Instance.sn280x280 = new SpriteObjectList(280, (280 / 2), 280, (280 / 2));

            Game.Instance.sn300x128 = new SpriteObjectList(300, (300 / 2), 128, (128 / 2));
            Game.Instance.sn300x300 = new SpriteObjectList(300, (300 / 2), 300, (300 / 2));

            Game.Instance.sn400x128 = new SpriteObjectList(400, (400 / 2), 128, (128 / 2));
            Game.Instance.sn400x400 = new SpriteObjectList(400, (400 / 2), 400, (400 / 2));

            Game.Instance.sn512x16 = new SpriteObjectList(512, (512 / 2), 16, (16 / 2));
            Game.Instance.sn512x32 = new SpriteObjectList(512, (512 / 2), 32, (32 / 2));
            Game.Instance.sn512x64 = new SpriteObjectList(512, (512 / 2), 64, (64 / 2));
            Game.Instance.sn512x128 = new SpriteObjectList(512, (512 / 2), 128, (128 / 2));
            Game.Instance.sn512x256 = new SpriteObjectList(512, (512 / 2), 256, (256 / 2));
            Game.Instance.sn512x512 = new SpriteObjectList(512, (512 / 2), 512, (512 / 2));
            Game.Instance.sn512x768 = new SpriteObjectList(512, (512 / 2), 768, (768 / 2));
            Game.Instance.sn512x1024 = new SpriteObjectList(512, (512 / 2), 1024, (1024 / 2));

            Game.Instance.sn664x1024 = new SpriteObjectList(664, (664 / 2), 1024, (1024 / 2));

            Game.Instance.sn700x300 = new SpriteObjectList(700, (700 / 2), 300, (300 / 2));

            // The literal 512 equals 1024 / 2, so these follow the same full-size, half-size
            // pattern as the rest.
            Game.Instance.sn1024x1024 = new SpriteObjectList(1024, (512), 1024, (512));
            Game.Instance.sn1024x512 = new SpriteObjectList(1024, (512), 512, (512 / 2));
            Game.Instance.sn1024x256 = new SpriteObjectList(1024, (512), 256, (256 / 2));
            Game.Instance.sn1024x64 = new SpriteObjectList(1024, (512), 64, (64 / 2));
            Game.Instance.sn1024x32 = new SpriteObjectList(1024, (512), 32, (32 / 2));

            Game.Instance.sn1100x512 = new SpriteObjectList(1100, (1100 / 2), 512, (512 / 2));

            Game.Instance.sn1200x1200 = new SpriteObjectList(1200, (1200 / 2), 1200, (1200 / 2));

            Game.Instance.sn1284x1284 = new SpriteObjectList(1284, (1284 / 2), 1284, (1284 / 2));

            Game.Instance.sn1440x900 = new SpriteObjectList(1440, (1440 / 2), 900, (900 / 2));

            Game.Instance.sn1536x1536 = new SpriteObjectList(1536, (1536 / 2), 1536, (1536 / 2));

            Game.Instance.sn1920x256 = new SpriteObjectList(1920, (1920 / 2), 256, (256 / 2));
            Game.Instance.sn1920x1080 = new SpriteObjectList(1920, (1920 / 2), 1080, (1080 / 2));
            Game.Instance.sn1920x1280 = new SpriteObjectList(1920, (1920 / 2), 1280, (1280 / 2));

            Game.Instance.sn1280x1280 = new SpriteObjectList(1280, (1280 / 2), 1280, (1280 / 2));

            Game.Instance.sn2048x2048 = new SpriteObjectList(2048, (2048 / 2), 2048, (2048 / 2));
            Game.Instance.sn2048x1024 = new SpriteObjectList(2048, (2048 / 2), 1024, (1024 / 2));

            Game.Instance.sn3072x3072 = new SpriteObjectList(3072, (3072 / 2), 3072, (3072 / 2));

            Game.Instance.sn768x512 = new SpriteObjectList(768, (768 / 2), 512, (512 / 2));
            Game.Instance.sn768x384 = new SpriteObjectList(768, (768 / 2), 384, (384 / 2));
            Game.Instance.sn768x768 = new SpriteObjectList(768, (768 / 2), 768, (768 / 2));
            Game.Instance.sn256x768 = new SpriteObjectList(256, (256 / 2), 768, (768 / 2));
            Game.Instance.sn768x256 = new SpriteObjectList(768, (768 / 2), 256, (256 / 2));
            Game.Instance.sn384x128 = new SpriteObjectList(384, (384 / 2), 128, (128 / 2));
            Game.Instance.sn384x384 = new SpriteObjectList(384, (384 / 2), 384, (384 / 2));
            Game.Instance.sn768x180 = new SpriteObjectList(768, (768 / 2), 180, (180 / 2));
            Game.Instance.sn4096x2400 = new SpriteObjectList(4096, (4096 / 2), 2400, (2400 / 2));
            Game.Instance.sn768x1280 = new SpriteObjectList(768, (768 / 2), 1280, (1280 / 2));
            Game.Instance.sn768x128 = new SpriteObjectList(768, (768 / 2), 128, (128 / 2));

            Game.Instance.sn640x640 = new SpriteObjectList(640, (640 / 2), 640, (640 / 2));

            Game.Instance.sn3152x1280 = new SpriteObjectList(3152, (3152 / 2), 1280, (1280 / 2));

            Game.Instance.sn400x300 = new SpriteObjectList(400, (400 / 2), 300, (300 / 2));

            Game.Instance.sn500x300 = new SpriteObjectList(500, (500 / 2), 300, (300 / 2));

            Game.Instance.sn550x300 = new SpriteObjectList(550, (550 / 2), 300, (300 / 2));

            Game.Instance.sn600x32 = new SpriteObjectList(600, (600 / 2), 32, (32 / 2));
            Game.Instance.sn600x300 = new SpriteObjectList(600, (600 / 2), 300, (300 / 2));
            Game.Instance.sn12x12 = new SpriteObjectList(12, (12 / 2), 12, (12 / 2));
            Game.Instance.sn18x16 = new SpriteObjectList(18, (18 / 2), 16, (16 / 2));
            Game.Instance.sn22x22 = new SpriteObjectList(22, (22 / 2), 22, (22 / 2));
            Game.Instance.sn1600x16 = new SpriteObjectList(1600, (1600 / 2), 16, (16 / 2));
            Game.Instance.sn1440x16 = new SpriteObjectList(1440, (1440 / 2), 16, (16 / 2));
            Game.Instance.sn960x1080 = new SpriteObjectList(960, (960 / 2), 1080, (1080 / 2));

            // Shader.Find returns null when the named shader is not available rather than
            // throwing, so a missing shader only shows up later where it is used.
            Game.Instance.ssNormal = Shader.Find("Sprite Shader Main");
            Game.Instance.ssAdditive = Shader.Find("Sprite Shader Additive");
            Game.Instance.ssPartialBlend = Shader.Find("Sprite Shader Partial Blend");
            Game.Instance.ssMultiplicative = Shader.Find("Sprite Shader Multiplicative");
            Game.Instance.ssInverseAdditive = Shader.Find("Sprite Shader Inverse Additive");
            Game.Instance.ssInverseAdditiveWithAlpha = Shader.Find("Sprite Shader Inverse Additive With Alpha");
            Game.Instance.ssInverseSubtractive = Shader.Find("Sprite Shader Inverse Subtractive");
            Game.Instance.ssExperimental = Shader.Find("Sprite Shader Experimental");
            Game.Instance.ssExperimentalCutoff = Shader.Find("Sprite Shader Experimental Cutoff");
                        
            Game.Instance.ssHSV = Shader.Find("Sprite Shader HSV");
            Game.Instance.ssHSVAdditive = Shader.Find("Sprite Shader HSV Additive");

            // Every soundObjs slot is overwritten with a fresh clone of the object named "audio".
            // If no such object exists, Instantiate throws, and the catch below logs the error and
            // skips the rest of the setup.
            Game.Instance.musicObj = GameObject.Find("audio");
            for (x = 0; x < Game.Instance.soundObjs.Length; x++)
            {
                Game.Instance.soundObjs[x] = (GameObject)Instantiate(Game.Instance.musicObj);
            }

            //Initialize for the camera we're running
            Game.Instance.MainCameraCamera = this.gameObject.camera;
            // A solid black clear happens before each render, so nothing is left over from the
            // previous frame.
            Game.Instance.MainCameraCamera.backgroundColor = Color.black;
            Game.Instance.MainCameraCamera.clearFlags = CameraClearFlags.SolidColor;
        }
        catch (Exception e) { this.LogWritten("StartInternal: " + e.ToString(), e.StackTrace, LogType.Error, e); }

        // These calls sit outside the try block, so they run even when the setup above failed
        // partway, and any exception they throw goes to the caller.
        Game.Instance.LoadFirstCriticalData();
        Startup.InitializeGame();
    }

    /// <summary>
    /// Screens out repeated Unity messages before they reach the shared logger. For example, in a
    /// built player the second identical error string returns at the first check, while the editor
    /// logs it again.
    /// </summary>
    public void LogWrittenFromUnity(string LogString, string StackTrace, LogType Type)
    {
        if (Configuration.GetApplicationPlatform() != RuntimePlatform.WindowsEditor && Configuration.GetApplicationPlatform() != RuntimePlatform.OSXEditor &&
            errorMessagesReceivedFromUnityDuringThisExecution.Contains(LogString)) return;//we don't need to spam the log with the same unity errors over and over again
        else
        {
            errorMessagesReceivedFromUnityDuringThisExecution.Add(LogString);
            LogWritten(LogString, StackTrace, Type, null, true);
        }
    }
    /// <summary>
    /// Convenience overload for errors caught in this program's own code, so CameFromUnity is
    /// false.
    /// </summary>
    public void LogWritten(string LogString, string StackTrace, LogType Type, Exception Cause)
    {
        LogWritten(LogString, StackTrace, Type, Cause, false);
    }
    /// <summary>
    /// Takes one error through filtering, the special pthread case, building a formatted block, and
    /// writing it to the debug log and the error file that matches its source.
    /// </summary>
    public void LogWritten(string LogString, string StackTrace, LogType Type, Exception Cause, bool CameFromUnity)
    {
        switch (Type)
        {
            // Plain logs and warnings from both sources stop here. Errors, assertions and
            // exceptions fall through to the logging below.
            case LogType.Log:
            case LogType.Warning:
                //do nothing!  We don't want that
                return;
            default:
                break;
        }

        // Only the first pthread_getschedparam error is logged, and it gets resource counters
        // appended and an on-screen message. Every later one returns without being written.
        if (LogString.Contains("pthread_getschedparam"))
        {
            if (Game.HasHadPThreadError == false)
            {
                // The "#,##0" format groups thousands, so 1234567 becomes "1,234,567". Each
                // bracketed value is the error count for the load counter just before it.
                LogString += " (audioObjects: " + Game.Instance.audioObjects.Count + ", inProgressWWWs: " + Game.Instance.inProgressWWWCount +
                    ", GC.GetTotalMemory: " + System.GC.GetTotalMemory(false).ToString("#,##0") +
                     ", LoadedTextureWWWs: " + GameImage.LoadedTextureWWWs.ToString("#,##0") + " [" + GameImage.LoadedTextureWWWErrors.ToString("#,##0") +
                     "], LoadedMusicWWWs: " + GameMusic.LoadedMusicWWWs.ToString("#,##0") + " [" + GameMusic.LoadedMusicWWWErrors.ToString("#,##0") +
                     "], LoadedAmbientWWWs: " + GameAmbientTrack.LoadedAmbientWWWs.ToString("#,##0") + " [" + GameAmbientTrack.LoadedAmbientWWWErrors.ToString("#,##0") +
                     "], LoadedWebServiceWWWs: " + ZenmevelWebServices.LoadedWebServiceWWWs.ToString("#,##0") + " [" + ZenmevelWebServices.LoadedWebServiceWWWErrors.ToString("#,##0") +
                     "])"; //Prevent this error from being thrown more than once

                Game.HasHadPThreadError = true;

                ZenmevelGUIManager.Instance.AddLocalMessage("Sound disabled by pthread_getschedparam error!  Advice: save your game and restart the program asap.", ColorMath.LightRed);
            }
            else
            {
                return; //If we've already had this error don't bother logging it any more, otherwise it spams yeah?
            }
        }

        // Builds a block with a dashed separator, the message and then the stack trace, with a
        // null part left empty. This block is what goes to the debug log and the error file.
        String Error = "-----------\r\n" + (LogString == null ? String.Empty : LogString + "\r\n") + "Stack Trace: " + (StackTrace == null ? String.Empty : StackTrace) + "\r\n";

        ZenmevelDebugging.ZenmevelDebugLog(Error, Verbosity.Silent);
        // Unity-originated errors go to their own engine file. Errors caught in this code go to
        // the unhandled-errors file, which ExitAndOpen later opens.
        if (CameFromUnity)
        {
            Configuration.WriteToErrorFile("ErrorsReportedByEngine.txt", "ErrorsReportedByEngine", Error);
        }
        else
        {
            // Only the first non-Unity error in a run sends the fatal-error notice. A server-only
            // process sends all players an empty message of that type.
            if (!Game.Instance.HasLoggedUnhandledException)
            {
                Game.Instance.HasLoggedUnhandledException = true;

                if (Game.Instance.ProcessMode == ProcessMode.ServerOnly)
                {
                    //notify the players!
                    ZenmevelSerializationBuffer buffer = new ZenmevelSerializationBuffer();
                    World.Instance.ServerOnlySendToAllPlayers(NetworkMessageType.C_NotifyOfServerHadFatalError, buffer);
                }
            }

            // Runs for every non-Unity error, not just the first, so the file gathers all of them.
            Configuration.WriteToErrorFile("UnhandledErrors.txt", String.Empty, Error);
        }
    }

    /// <summary>
    /// Guards AlertAndClose: the first call only sets this flag, and each later call runs
    /// ExitAndOpen.
    /// </summary>
    private static bool hasAlerted;
    private static void AlertAndClose(string LogString, LogType Type)
    {
        if (hasAlerted) ExitAndOpen();
        else hasAlerted = true;
    }
    /// <summary>
    /// Opens the unhandled-errors file with whatever the operating system associates with it. A
    /// failure to launch is swallowed so that ForceClose still runs.
    /// </summary>
    private static void ExitAndOpen()
    {
        //After all of that, call up notepad to show the bug
        try
        {
            System.Diagnostics.Process.Start(Configuration.GetLocalApplicationDataFolder() + "UnhandledErrors.txt");
        }
        catch { }
        Game.Instance.ForceClose();
    }

    void OnGUI()
    {
        // While unfocused, every GUI event clears pending input and draws nothing. The mouse
        // checks below then resume only after the 20-call warm-up.
        if (Game.ApplicationHasFocus == false)
        {
            Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
            return;
        }

        GUI.depth = 1;
        if (Game.ApplicationHasFocus == false) return;

        //don't do any processing earlier in a frame than we really have to
        //in case no textures were loaded, this would mean, no fonts or skins exist!
        if (!HasStarted || HasHadError) return;
      
        // Lazy GUI setup runs here, after startup, because before that the fonts and skins it
        // needs may not exist.
        Game.Instance.InitializeGUIIfNotInitialized();

        // OnGUI fires several times a frame, once per event. Layout comes first and Repaint last,
        // and these flags let the GUI code tell the two apart.
        Game.IsFirstOnGUICallOfGUIFrame = Event.current.rawType == EventType.Layout; //if we're the first in the frame...
        Game.IsLastOnGUICallBeforeActualRepaint = Event.current.rawType == EventType.Repaint; //if we're the last in the frame...
        if (Game.IsLastOnGUICallBeforeActualRepaint) Game.Instance.SetLastGUIMultiStageProcess();

        // Mouse checks around drawing start only after more than 20 OnGUI calls since focus was
        // last gained. OnApplicationFocus resets the counter to zero.
        if (Game.OnGUICallsSinceApplicationLastGotFocus > 20)
            Game.Instance.CheckMouseInputFromGUIBeforeDrawGUI();
        
        //Not the best function!
        Screen.showCursor = true;

        //Do everything on the update call
        try
        {
            // GUI drawing and input are skipped until both the settings and the current language
            // exist, so early frames draw nothing.
            if (Game.Instance.GameSettings != null && Language.Current != null)
            {
                ZenmevelGUIManager.Instance.EnsureSkinIsSet(CurrentSkin);
                GameDisplay.Instance.UpdateGUI(GameDisplay.Instance.LastWasFullVisualUpdate);
                ZenmevelGUIManager.Instance.DrawGUI();
                DelayedRenderer.RunInputForAll();
            }
        }
        catch (Exception e) { this.LogWritten("OnGUI: " + e.ToString(), e.StackTrace, LogType.Error, e); }

        if (Game.OnGUICallsSinceApplicationLastGotFocus > 20)
            Game.Instance.CheckMouseInputFromGUIAfterDrawGUI();
        // Draws outlines of all enabled screen zones when the debug display is on.
        if (ZenmevelRawGUIManager.Instance.DebugDisplayOn) ZenmevelRawGUIManager.Instance.DrawAllEnabledScreenZones(Game.Instance.renderer);

        // Capped at 10000 so the counter cannot overflow after a long session, and it always stays
        // above the threshold of 20.
        Game.OnGUICallsSinceApplicationLastGotFocus++;
        if (Game.OnGUICallsSinceApplicationLastGotFocus > 10000)
            Game.OnGUICallsSinceApplicationLastGotFocus = 10000; //so it keeps getting a positive value
    }
    /// <summary>
    /// Runs every frame, even before startup: main update logic first, then the update-side render
    /// pass, then self-checks.
    /// </summary>
    void Update()
    {
        ZenmevelMainCameraImplementations.MainUpdateLogic();
        ActuallyRender();

        Game.ProcessSelfChecking();
    }
    void OnPostRender()
    {
        //this should be the only place the DelayedRenderer *ever* renders anything
        if (!HasStarted || Game.Instance == null)
        {
            // Before startup, render callbacks are only counted as skipped calls.
            Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus++;
            return;
        }

        // A render arriving while marked unfocused means focus has returned, so stale input is
        // cleared first.
        if (!Game.ApplicationHasFocus)
        {
            Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
        }

        // Resetting the update counter is what keeps ActuallyRender from marking the app
        // unfocused, and this is the only place RenderAll gets true.
        Game.NumberUpdateCallsSinceLastPostRender = 0;
        Game.ApplicationHasFocus = true;
        DelayedRenderer.RenderAll(true);
    }
    /// <summary>
    /// Detects lost focus from rendering stalls, keeps per-second frame counts, and runs the
    /// update-side render pass.
    /// </summary>
    private void ActuallyRender()
    {
        if (Game.ApplicationHasFocus == false)
        {
            Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus++;
            return;
        }

        if (!HasStarted || Game.Instance == null) return;

        // Counts Updates since the last render. With the counter at 0 after OnPostRender, two
        // Updates raise it to 2, and the third one lands here, marks the app unfocused and skips
        // rendering until OnPostRender sets focus again.
        if (Game.NumberUpdateCallsSinceLastPostRender > 1)
        {
            Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus++;
            Game.ApplicationHasFocus = false;
            return;
        }


        Game.NumberUpdateCallsSinceLastPostRender++;

        // On each new clock second, counts shift one slot older, the oldest count drops off, and
        // slot 0 starts again at zero.
        if (Game.lastUpdateSecond != DateTime.Now.Second)
        {
            Game.lastUpdateSecond = DateTime.Now.Second;
            for (int i = Game.FramesPerSecond.Length - 1; i > 0; i--)
                Game.FramesPerSecond[i] = Game.FramesPerSecond[i - 1];
            Game.FramesPerSecond[0] = 0;
        }
        Game.FramesPerSecond[0]++;
        // The average leaves out slot 0, which holds the second still in progress, and any empty
        // slot. For example, counts [12, 60, 58, 0] give (60 + 58) / 2 = 59.
        float total = 0;
        float count = 0;
        int val = 0;
        for (int i = 1; i < Game.FramesPerSecond.Length; i++)
        {
            val = Game.FramesPerSecond[i];
            if (val == 0) continue;
            total += val;
            count++;
        }
        // When no finished second has frames yet, the previous average is kept.
        if (count > 0)
        {
            Game.AverageFramesPerSecond = total / count;
        }

        // The mouse position is refreshed before RenderAll(false) so that this pass uses the
        // current location.
        ZenmevelMouseInput.Instance.UpdateMouseLocationFromUpdate();
        DelayedRenderer.RenderAll(false);
    }

    void OnApplicationPause()
    {
        //no preparation needed for a pause, since time will just stop.  Unfortunately, if we pause while a Unity GUI thingie is selected, it'll be snapped to the first button/textbox/whatever we create!
        //but this doesn't have any real effect.  See this for more: http://unity3d.com/support/documentation/ScriptReference/Application.OnApplicationPause.html
    }
    /// <summary>
    /// Marks the app focused and resets the OnGUI counter, which restarts the 20-call delay before
    /// mouse checks, then drops any input gathered while away.
    /// </summary>
    void OnApplicationFocus()
    {
        Game.ApplicationHasFocus = true;
        Game.OnGUICallsSinceApplicationLastGotFocus = 0;
        Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
    }
    void OnApplicationQuit()
    {
        //no preparation needed, no real cleanup to do
    }
}

/// <summary>
/// Orders strings naturally by splitting them into runs of digits and runs of other characters and
/// comparing run by run. For example, "file2" sorts before "file10", because the runs 2 and 10 are
/// compared as numbers.
/// </summary>
public class AlphanumComparator : IComparer<string>
{
    public int Compare(string s1, string s2)
    {
        // A null on either side counts as equal to anything.
        if (s1 == null || s2 == null)
        {
            return 0;
        }

        int len1 = s1.Length;
        int len2 = s2.Length;
        int marker1 = 0;
        int marker2 = 0;

        // Walk through two the strings with two markers.
        while (marker1 < len1 || marker2 < len2)
        {
            // When one string runs out first, it sorts first, so "ab" comes before "ab1". When
            // both run out together, the loop ends and returns 0.
            if (len1 <= marker1)
            {
                return -1;
            }
            else if (len2 <= marker2)
            {
                return 1;
            }

            // Find the next chunk of the first string
            char ch1 = s1[marker1];
            char ch2 = s2[marker2];

            StringBuilder thisChunk = new StringBuilder();

            // Collects the longest run starting at marker1 whose characters all match the first
            // character's digit-ness. For "ab12c" the runs are "ab", "12" and "c".
            while (marker1 < len1 && (thisChunk.Length == 0 || InChunk(ch1, thisChunk[0])))
            {
                thisChunk.Append(ch1);

                // Move ahead
                marker1++;

                if (marker1 < len1)
                {
                    ch1 = s1[marker1];
                }
            }

            StringBuilder thatChunk = new StringBuilder();

            // Find the next chunk of the second string
            while (marker2 < len2 && (thatChunk.Length == 0 || InChunk(ch2, thatChunk[0])))
            {
                thatChunk.Append(ch2);

                // Move ahead
                marker2++;

                if (marker2 < len2)
                {
                    ch2 = s2[marker2];
                }
            }



            int result = 0;

            // If both chunks contain numeric characters, sort them numerically
            if (char.IsDigit(thisChunk[0]) && char.IsDigit(thatChunk[0]))
            {
                string n1 = thisChunk.ToString().TrimStart('0');
                string n2 = thatChunk.ToString().TrimStart('0');
                result = n1.Length.CompareTo(n2.Length);
                if (result == 0)
                {
                    // Math.Sign turns the ordinal difference into -1, 0 or 1.
                    result = Math.Sign(string.CompareOrdinal(n1, n2));
                }

            }

            else
            {
                // Simple chunk comparison by dictionary order.
                result = thisChunk.ToString().CompareTo(thatChunk.ToString());
            }

            // If the comparison wasn't conclusive, continue to worry about the rest of the string
            if (result != 0)
            {
                return result;
            }
        }

        return 0;
    }

    private enum ChunkType
    {
        Alphanumeric,
        Numeric
    };

    /// <summary>
    /// A character stays in the current run only if its digit-ness matches the run's first
    /// character.
    /// </summary>
    private bool InChunk(char ch, char otherCh)
    {
        ChunkType type = ChunkType.Alphanumeric;

        if (char.IsDigit(otherCh))
        {
            type = ChunkType.Numeric;
        }

        if ((type == ChunkType.Alphanumeric && char.IsDigit(ch))
            || (type == ChunkType.Numeric && !char.IsDigit(ch)))
        {
            return false;
        }

        return true;
    }
}
public static class ZenmevelArrayMethods
{
    /// <summary>
    /// Follow the sign convention of Comparison results: a negative value puts the left item first.
    /// </summary>
    public const int SORT_PREFER_LEFT = -1;
    public const int SORT_PREFER_NEITHER = 0;
    public const int SORT_PREFER_RIGHT = 1;
    /// <summary>
    /// Resets every element to its type's default value, such as null or zero, and keeps the
    /// array's length.
    /// </summary>
    public static void Clear<T>(T[] Array)
    {
        for (int i = 0; i < Array.Length; i++)
            Array[i] = default(T);
    }
    /// <summary>
    /// A null array gives false. Default equality is used, so a null Item matches a null element.
    /// </summary>
    public static bool Contains<T>(T[] Array, T Item)
    {
        if (Array == null)
            return false;
        for (int i = 0; i < Array.Length; i++)
            if (EqualityComparer<T>.Default.Equals(Array[i], Item))
                return true;
        return false;
    }
}
/// <summary>
/// Adapts a Comparison delegate to IComparer. Compare is an explicit interface member, so it can
/// only be called through IComparer&lt;T&gt;, for example by a sort routine.
/// </summary>
public class ZenmevelComparer<T> : IComparer<T>
{
    private Comparison<T> Comparison;
    public ZenmevelComparer(Comparison<T> Comparison)
    {
        this.Comparison = Comparison;
    }
    int IComparer<T>.Compare(T a, T b)
    {
        return Comparison(a, b);
    }
    /// <summary>
    /// Replaces the delegate in place, so later comparisons through this same instance use the new
    /// ordering.
    /// </summary>
    public void SetComparison(Comparison<T> Comparison)
    {
        this.Comparison = Comparison;
    }
}
