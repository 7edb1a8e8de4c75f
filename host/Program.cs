// The host: does the engine's part for the game. It builds the scene (the "audio" object with an
// AudioSource, the camera with a Camera and MainCameraLogic), sends the Unity messages, and runs the
// frame loop: Update, OnGUI once per GUI event, OnPostRender, coroutines. Input comes from a script.
//   dotnet run --project host -- [frames] [script]     (run from the folder that holds RuntimeData/)
// Script lines: "wait N", "click X Y" (GUI coordinates), "key NAME" (a KeyCode name), "type TEXT".
using System;
using System.IO;
using UnityEngine;

int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
HostLoop.RealTime = true;
HostLoop.Start();
if (args.Length > 1)
    foreach (string raw in File.ReadAllLines(args[1]))
    {
        string line = raw.Trim();
        if (HostLoop.Frame >= frames || EngineHost.QuitRequested) break;
        if (line.Length == 0 || line.StartsWith("#")) continue;
        string[] w = line.Split(' ', 2);
        string rest = w.Length > 1 ? w[1] : "";
        switch (w[0])
        {
            case "wait": HostLoop.RunFrames(Math.Min(int.Parse(rest), frames - HostLoop.Frame)); break;
            case "click": string[] xy = rest.Split(' '); HostLoop.Click(float.Parse(xy[0]), float.Parse(xy[1])); break;
            case "key": HostLoop.Key(rest); break;
            case "type": HostLoop.Type(rest); break;
            default: Console.Error.WriteLine("Unknown script line: " + line); break;
        }
    }
HostLoop.RunFrames(frames - HostLoop.Frame);
HostLoop.Stop();

/// <summary>The engine's frame loop around MainCameraLogic, for Program and for tests.</summary>
public static class HostLoop
{
    public const float FrameSeconds = 1f / 60f;
    private static readonly System.Collections.Generic.List<Action> nextFrame = new System.Collections.Generic.List<Action>();
    public static MainCameraLogic Logic { get; private set; }
    public static int Frame { get; private set; }
    /// <summary>When set, frames keep to wall-clock time (60 a second) as on a display; otherwise they run back to back.</summary>
    public static bool RealTime;
    private static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

    /// <summary>Builds the scene, fills what the scene file sets on MainCameraLogic, and sends OnEnable and Start.</summary>
    public static void Start()
    {
        new GameObject("audio").AddComponent<AudioSource>();
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        Logic = camera.AddComponent<MainCameraLogic>();
        Logic.CurrentSkin = new GUISkin { customStyles = Styles(16) };
        // As the engine does for a scene object's serialized fields, every GUIStyle field starts as a plain style.
        foreach (System.Reflection.FieldInfo f in typeof(MainCameraLogic).GetFields())
            if (f.FieldType == typeof(GUIStyle)) f.SetValue(Logic, new GUIStyle());
        EngineHost.Send(Logic, "OnEnable");
        EngineHost.Send(Logic, "Start");
    }

    /// <summary>Runs up to n frames, fewer if the program quits; returns how many ran.</summary>
    public static int RunFrames(int n)
    {
        int done = 0;
        for (; done < n && !EngineHost.QuitRequested; done++)
        {
            if (RealTime) System.Threading.Thread.Sleep(Math.Max(0, (int)(Time.time * 1000f) - (int)clock.ElapsedMilliseconds));
            EngineHost.BeginFrame(FrameSeconds);
            foreach (Action a in nextFrame.ToArray()) a();
            nextFrame.Clear();
            EngineHost.Send(Logic, "Update");
            EngineHost.RunGUI(Logic);
            EngineHost.Send(Logic, "OnPostRender");
            EngineHost.RunCoroutines();
            Frame++;
        }
        return done;
    }

    /// <summary>Left click at x, y (GUI coordinates): button down on one frame, up on the next.</summary>
    public static void Click(float x, float y)
    {
        nextFrame.Add(() => { EngineHost.MouseMove(x, y); EngineHost.MouseButton(0, true); });
        RunFrames(1);
        nextFrame.Add(() => EngineHost.MouseButton(0, false));
        RunFrames(1);
    }

    /// <summary>Presses the key named (a KeyCode name such as Return or F12) on one frame, releases it on the next.</summary>
    public static void Key(string name)
    {
        KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        nextFrame.Add(() => EngineHost.Key(key, true));
        RunFrames(1);
        nextFrame.Add(() => EngineHost.Key(key, false));
        RunFrames(1);
    }

    /// <summary>Types the text in one frame, one character event each.</summary>
    public static void Type(string text)
    {
        nextFrame.Add(() => { foreach (char c in text) EngineHost.TypeCharacter(c); });
        RunFrames(1);
    }

    /// <summary>Sends OnApplicationQuit, as the engine does when the program ends.</summary>
    public static void Stop() { EngineHost.Send(Logic, "OnApplicationQuit"); }

    private static GUIStyle[] Styles(int n)
    {
        GUIStyle[] styles = new GUIStyle[n];
        for (int i = 0; i < n; i++) styles[i] = new GUIStyle();
        return styles;
    }
}
