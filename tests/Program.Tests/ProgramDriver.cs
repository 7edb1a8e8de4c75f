using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program once for the whole test run, in a copy of the shipped RuntimeData/ (so runs
/// write nothing into the repository), and drives it through the host's frame loop with clicks and
/// keys, as a player would. The program is one process-wide singleton, so every test shares it.
/// </summary>
public static class ProgramDriver
{
    public static readonly string RepositoryRoot = FindRepositoryRoot();
    public static string WorkFolder { get; private set; }
    private static bool started;

    private static string FindRepositoryRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !File.Exists(Path.Combine(dir, "Program.sln")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public static void CopyFolder(string from, string to)
    {
        foreach (string d in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(d.Replace(from, to));
        Directory.CreateDirectory(to);
        foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            File.Copy(f, f.Replace(from, to), true);
    }

    /// <summary>Starts the program (once) and runs frames until its first window is up.</summary>
    public static void EnsureStarted()
    {
        if (started) return;
        started = true;
        // A long run of digits in the path, which the natural sort of level file paths compares.
        WorkFolder = Path.Combine(Path.GetTempPath(), "program-tests-" + DateTime.UtcNow.Ticks);
        CopyFolder(Path.Combine(RepositoryRoot, "RuntimeData"), Path.Combine(WorkFolder, "RuntimeData"));
        CopyFolder(Path.Combine(RepositoryRoot, "UpdaterData"), Path.Combine(WorkFolder, "UpdaterData"));
        foreach (string written in new[] { "Settings.dat", "InputBindings.dat" }) // a first run, whatever earlier runs saved
            File.Delete(Path.Combine(WorkFolder, "RuntimeData", written));
        Directory.SetCurrentDirectory(WorkFolder);
        HostLoop.Start();
        Assert.True(RunUntil(() => VisibleWindows().Any()), "no window came up");
    }

    /// <summary>
    /// Brings the program to its main menu the way a player would: through the first run (trial
    /// mode, tour stopped for good) if it is still under way, otherwise by ending whatever runs.
    /// </summary>
    public static void ToMainMenu()
    {
        EnsureStarted();
        if (FirstRunBareMinimumSettingsMenu.Instance.IsVisible)
        {
            ClickButton(FirstRunBareMinimumSettingsMenu.Instance, "OnToTheGame");
            Assert.True(RunUntil(() => LicenseKeyMenu.Instance.IsVisible, 10));
            ClickButton(LicenseKeyMenu.Instance, "ContinueTrial");
            Assert.True(RunUntil(() => Popup.Instance.IsVisible, 10));
            ClickButton(Popup.Instance, "OK");
            Assert.True(RunUntil(() => GuidedTourWindow.Instance.IsVisible, 30));
            ClickButton(GuidedTourWindow.Instance, "GuidedTour_SkipTutorialsButton");
            ClickButton(GuidedTourWindow.Instance, "GuidedTour_StopGuidedTourForGood");
        }
        else if (!MainMenu.Instance.IsVisible)
        {
            Game.Instance.ClearEntireGame(PlayerResetType.Full, true, AdventureClear.Clear, GameMode.Normal, false);
            ZenmevelGUIManager.Instance.HideAllWindows(true);
            Game.Instance.SetRunStatus(RunStatus.GameStart);
        }
        Assert.True(RunUntil(() => MainMenu.Instance.IsVisible, 60), "main menu not shown");
    }

    /// <summary>Runs frames until the condition holds; false if it never did within the limit.</summary>
    public static bool RunUntil(Func<bool> condition, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition()) return true;
            HostLoop.RunFrames(1);
        }
        return condition();
    }

    public static IEnumerable<AbstractZenmevelWindow> VisibleWindows()
    {
        return ZenmevelGUIManager.Instance.AllWindows.Where(w => w.IsVisible);
    }

    public static List<AbstractZenmevelControl> Controls(AbstractZenmevelWindow window)
    {
        FieldInfo field = typeof(AbstractZenmevelWindow).GetField("controls", BindingFlags.Instance | BindingFlags.NonPublic);
        return (List<AbstractZenmevelControl>)field.GetValue(window);
    }

    /// <summary>The window's button whose text is the language entry for the key.</summary>
    public static ZenmevelButton Button(AbstractZenmevelWindow window, string languageKey)
    {
        string text = Language.Current.GetValue(languageKey);
        ZenmevelButton button = null;
        RunUntil(() => (button = Controls(window).OfType<ZenmevelButton>().FirstOrDefault(b => b.GetText() == text)) != null, 10);
        Assert.True(button != null, "no button '" + text + "' in " + window.GetType().Name);
        return button;
    }

    /// <summary>Clicks the middle of the button where it was last drawn, and lets the click be handled.</summary>
    public static void Click(ZenmevelButton button)
    {
        Assert.True(RunUntil(() => button.lastAdjustedScreenBounds.width > 0, 10), "button was never drawn");
        HostLoop.RunFrames(1); // a window's first frame draws its controls before the window is placed
        UnityEngine.Rect r = button.lastAdjustedScreenBounds;
        HostLoop.Click(r.x + r.width / 2, r.y + r.height / 2);
        HostLoop.RunFrames(2);
    }

    public static void ClickButton(AbstractZenmevelWindow window, string languageKey)
    {
        Click(Button(window, languageKey));
    }
}
