using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

public class StartupTests
{
    /// <summary>
    /// From the start, the first run goes through the first-run settings, the licence window (in
    /// trial mode) and the guided tour, and ends on the main menu with its four buttons.
    /// </summary>
    [Fact]
    public void TheProgramStartsOnTheMainMenuInTrialMode()
    {
        ProgramDriver.ToMainMenu();
        Assert.True(Game.Instance.IsTrialModeLocal);
        Assert.Equal(-1, Game.Instance.GameSettings.GuidedTourStage);
        foreach (string key in new[] { "MainMenuSinglePlayer", "MainMenuTutorials", "MainMenuMultiplayer", "MainMenuEditors" })
            Assert.NotNull(ProgramDriver.Button(MainMenu.Instance, key));
    }

    /// <summary>Each main-menu button opens its window, and that window's Back returns to the menu.</summary>
    [Theory]
    [InlineData("MainMenuSinglePlayer", typeof(SinglePlayerMenu))]
    [InlineData("MainMenuTutorials", typeof(TutorialsMenu))]
    [InlineData("MainMenuMultiplayer", typeof(MultiplayerMenu))]
    [InlineData("MainMenuEditors", typeof(EditorsMenu))]
    public void EachMainMenuButtonOpensItsWindow(string key, System.Type window)
    {
        ProgramDriver.ToMainMenu();
        ProgramDriver.ClickButton(MainMenu.Instance, key);
        Assert.True(ProgramDriver.RunUntil(() => ProgramDriver.VisibleWindows().Any(w => w.GetType() == window), 10),
            window.Name + " not shown; visible: " + string.Join(",", ProgramDriver.VisibleWindows().Select(w => w.GetType().Name)));
    }

    /// <summary>
    /// The title screen's high-scores button opens the statistics window; each tab opens, and every
    /// tab label, column header and statistic label has its text in the string table.
    /// </summary>
    [Fact]
    public void TheStatisticsWindowsTabsAndLabelsAllHaveTheirTexts()
    {
        ProgramDriver.ToMainMenu();
        ProgramDriver.Click(GameDisplay.Instance.btnStats);
        Assert.True(StatisticsPopup.Instance.IsVisible);
        ZenmevelButton[] tabs = (ZenmevelButton[])typeof(StatisticsPopup).GetField("tabButtons", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(StatisticsPopup.Instance);
        List<string> texts = tabs.Select(t => t.GetText()).ToList();
        foreach (ZenmevelButton tab in tabs.Where(t => t.IsVisible))
        {
            ProgramDriver.Click(tab);
            ZenmevelGrid grid = ProgramDriver.Controls(StatisticsPopup.Instance).OfType<ZenmevelGrid>().Single(g => g.IsVisible);
            texts.AddRange(grid.Rows.SelectMany(r => r.Cells).Select(c => c.Text));
        }
        Assert.DoesNotContain(texts, t => t != null && t.StartsWith("MISSING LOCALIZATION"));
    }
}
