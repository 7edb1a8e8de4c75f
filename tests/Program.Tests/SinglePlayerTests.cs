using System;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>
/// Single-player jobs from the main menu (quick, custom and puzzle games, tutorials, the guided
/// tour, results and statistics), then the board rules they rest on.
/// </summary>
public class SinglePlayerTests
{
    private static void Shown(AbstractZenmevelWindow window)
    {
        Assert.True(ProgramDriver.RunUntil(() => window.IsVisible, 20), window.GetType().Name + " not shown; visible: " +
            string.Join(",", ProgramDriver.VisibleWindows().Select(w => w.GetType().Name)));
    }

    private static void OpenSinglePlayer(string key)
    {
        ProgramDriver.ToMainMenu();
        ProgramDriver.ClickButton(MainMenu.Instance, "MainMenuSinglePlayer");
        Shown(SinglePlayerMenu.Instance);
        ProgramDriver.ClickButton(SinglePlayerMenu.Instance, key);
    }

    /// <summary>Clicks the row of the window's button list that holds the first item matching.</summary>
    private static void ClickItem<T>(AbstractZenmevelWindow window, Func<T, bool> match)
    {
        ZenmevelButtonSet<T> set = ProgramDriver.Controls(window).OfType<ZenmevelButtonSet<T>>().First();
        ZenmevelButton drawn = ProgramDriver.Controls(window).OfType<ZenmevelButton>().First();
        Assert.True(ProgramDriver.RunUntil(() => drawn.lastAdjustedScreenBounds.width > 0 && set.GetItems().Any(match), 10), "no such item in " + window.GetType().Name);
        int index = set.GetItems().FindIndex(i => match(i));
        int h = (int)typeof(ZenmevelButtonSet<T>).GetField("heightPerItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(set);
        HostLoop.Click(drawn.lastAdjustedScreenBounds.x - drawn.childBounds.x + set.childBounds.x + 20,
            drawn.lastAdjustedScreenBounds.y - drawn.childBounds.y + set.childBounds.y + index * h + h / 2);
        HostLoop.RunFrames(2);
    }

    private static GameBoard RunningBoard()
    {
        Assert.True(ProgramDriver.RunUntil(() => Game.Instance.CurrentGameBoard != null && Game.Instance.RunStatus == RunStatus.Running, 300), "no running board");
        return Game.Instance.CurrentGameBoard;
    }

    /// <summary>Picks a level of the shown puzzle menu and starts it from the level's popup.</summary>
    private static GameBoard PlayLevel(string name)
    {
        Shown(PuzzleMenu.Instance);
        ClickItem<string>(PuzzleMenu.Instance, n => n == name);
        GameBoard board = RunningBoard();
        Shown(BeforeLevelPopup.Instance);
        ProgramDriver.ClickButton(BeforeLevelPopup.Instance, "START");
        return board;
    }

    /// <summary>Emits the block at the cell through the board's own command path, as a click does.</summary>
    private static void Emit(GameBoard board, int col, int row)
    {
        Assert.True(ProgramDriver.RunUntil(() => board.GameCycle > 5 && board.Streams.Count == 0 && !board.HasOngoingCombo, 600));
        Block block = Game.Instance.GetBlockAtRowCol(board, row, col);
        Assert.NotNull(block);
        GameCommand com = GameCommand.Create(GameCommandType.BlockEmission, -1, board.BoardIndex, board.GameSessionIndex);
        com.FillInt(new int[] { block.GameBoardBlockID });
        NetworkHandling.Instance.SendGameCommandToBoardHost(com);
    }

    /// <summary>The games-won row of the set as the statistics window lists it.</summary>
    private static int GamesWon(StatisticSet set)
    {
        var values = new System.Collections.Generic.List<string>();
        set.PopulateValues(values, true, false);
        return int.Parse(values[2].Replace(",", ""));
    }

    [Fact]
    public void QuickGameStartsARunningBoard()
    {
        OpenSinglePlayer("SinglePlayer_QuickGame");
        Shown(QuickGameMenu.Instance);
        ProgramDriver.ClickButton(QuickGameMenu.Instance, "Play");
        GameBoard board = RunningBoard();
        Assert.True(board.IsQuickGame);
        Assert.Equal(Configuration.DefaultBoardWidth, board.Width);
        // Trial mode offers at most two minutes.
        Assert.InRange(board.TimeLimit, 60, 120);
        Assert.True(ProgramDriver.RunUntil(() => board.Blocks.Count > 0 && board.GameSecond > 2, 600), "board does not run");
    }

    /// <summary>The custom game window is closed to the trial; its board is built from the saved choices.</summary>
    [Fact]
    public void CustomGameIsRefusedInTrialModeAndItsBoardFollowsItsSettings()
    {
        OpenSinglePlayer("SinglePlayer_CustomGame");
        Shown(Popup.Instance);
        Assert.False(CustomGameMenu.Instance.IsVisible);
        ProgramDriver.ClickButton(Popup.Instance, "OK");
        GameSettings s = Game.Instance.GameSettings;
        s.LastBoardWidth = 7; s.LastBoardHeight = 9; s.LastNumberOfDistinctColors = 4;
        GameBoard board = Startup.InitializeCustomBoard(0, -1, GameTheme.InGameThemeList[0]);
        Assert.True(board.IsCustomGame);
        Assert.Equal(7, board.Width); Assert.Equal(9, board.Height); Assert.Equal(4, board.NumberOfDistinctColors);
        string refused = "";
        Assert.True(board.ContainsNonTrialContent(ref refused));
    }

    [Fact]
    public void AnOrdinaryPuzzleSetIsListedButRefusedInTrialMode()
    {
        OpenSinglePlayer("SinglePlayer_Puzzles");
        Shown(PuzzleFolderSelection.Instance);
        ClickItem<GameLevelSet>(PuzzleFolderSelection.Instance, s => s.LevelSetFolder == "First Steps");
        Shown(Popup.Instance);
        Assert.False(PuzzleMenu.Instance.IsVisible);
        ProgramDriver.ClickButton(Popup.Instance, "OK");
    }

    /// <summary>
    /// The tour's first page starts the first basic tutorial; its second page opens the demo
    /// puzzles, whose first level, won, is recorded completed, shown in the results and counted
    /// in the high scores and statistics.
    /// </summary>
    [Fact]
    public void GuidedTourLeadsToTutorialAndDemoPuzzleWhoseWinIsRecorded()
    {
        ProgramDriver.ToMainMenu();
        Game.Instance.GameSettings.GuidedTourStage = 1;
        try
        {
            ProgramDriver.Click(GameDisplay.Instance.btnBackToTour);
            Shown(GuidedTourWindow.Instance);
            ProgramDriver.ClickButton(GuidedTourWindow.Instance, "GuidedTour_BasicTutorialsButton");
            GameBoard tutorial = RunningBoard();
            Assert.True(tutorial.IsTutorialLevel);
            Assert.Equal("1", tutorial.FileName);

            Game.Instance.GameSettings.GuidedTourStage = -1;
            ProgramDriver.ToMainMenu();
            Game.Instance.GameSettings.GuidedTourStage = 2;
            ProgramDriver.Click(GameDisplay.Instance.btnBackToTour);
            Shown(GuidedTourWindow.Instance);
            ProgramDriver.ClickButton(GuidedTourWindow.Instance, "GuidedTour_PuzzleButton");
            int won = GamesWon(Game.Instance.GameSettings.AllTimeStatistics), wonToday = GamesWon(Game.Instance.GameSettings.TodaysStatistics);
            GameBoard board = PlayLevel("1");
            Assert.Equal(1, board.MoveLimit);
            Emit(board, 0, 6);
            Assert.True(ProgramDriver.RunUntil(() => board.IsGameOver, 900), "not over; blocks " + board.Blocks.Count);
            Assert.True(board.IsVictory);
            Shown(GameOverPopup.Instance);
            Assert.True(Game.Instance.GameSettings.HasCompletedLevel("_DemoPuzzles", "1"));
            Assert.False(Game.Instance.GameSettings.HasCompletedLevel("_DemoPuzzles", "2"));
            Assert.Equal(won + 1, GamesWon(Game.Instance.GameSettings.AllTimeStatistics));
            Assert.Equal(wonToday + 1, GamesWon(Game.Instance.GameSettings.TodaysStatistics));
        }
        finally { Game.Instance.GameSettings.GuidedTourStage = -1; }

        ProgramDriver.ToMainMenu();
        ProgramDriver.Click(GameDisplay.Instance.btnStats);
        Shown(StatisticsPopup.Instance);
        ZenmevelGrid scores = (ZenmevelGrid)typeof(StatisticsPopup).GetField("allTimeHighScoreGrid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(StatisticsPopup.Instance);
        Assert.Contains(scores.Rows, r => r.Cells.Any(c => c.Text == "_DemoPuzzles" || c.Text == "1"));
    }

    /// <summary>A won demo puzzle can be restarted from its board, and its results offer Next, which loads the set's second level.</summary>
    [Fact]
    public void AWonPuzzleCanBePlayedAgainOrLeadToTheNextLevel()
    {
        ProgramDriver.ToMainMenu();
        Game.Instance.GameSettings.GuidedTourStage = 2;
        try
        {
            ProgramDriver.Click(GameDisplay.Instance.btnBackToTour);
            Shown(GuidedTourWindow.Instance);
            ProgramDriver.ClickButton(GuidedTourWindow.Instance, "GuidedTour_PuzzleButton");
        }
        finally { Game.Instance.GameSettings.GuidedTourStage = -1; }
        GameBoard board = PlayLevel("1");
        for (int round = 0; round < 2; round++)
        {
            Emit(board, 0, 6);
            Assert.True(ProgramDriver.RunUntil(() => GameOverPopup.Instance.IsVisible && board.IsVictory, 900), "not won");
            if (round == 1) break;
            ProgramDriver.ClickButton(GameOverPopup.Instance, "ViewBoard");
            Assert.True(ProgramDriver.RunUntil(() => GameDisplay.Instance.btnNextLevel.IsVisible, 120), "no next level button");
            ProgramDriver.Click(GameDisplay.Instance.btnRestart);
            Shown(ConfirmPopup.Instance);
            ProgramDriver.ClickButton(ConfirmPopup.Instance, "OK");
            GameBoard won = board;
            Assert.True(ProgramDriver.RunUntil(() => (board = Game.Instance.CurrentGameBoard) != won && !board.IsGameOver, 300), "not restarted");
            Assert.Equal("1", board.FileName);
            Shown(BeforeLevelPopup.Instance);
            ProgramDriver.ClickButton(BeforeLevelPopup.Instance, "START");
        }
        ProgramDriver.ClickButton(GameOverPopup.Instance, "Next");
        Assert.Equal("2", RunningBoard().FileName);
    }

    /// <summary>A tutorial picked in the tutorials menu loads with its level's size and move limit, and plays.</summary>
    [Fact]
    public void ATutorialFromTheTutorialsMenuLoadsWithItsLevelsRules()
    {
        ProgramDriver.ToMainMenu();
        ProgramDriver.ClickButton(MainMenu.Instance, "MainMenuTutorials");
        Shown(TutorialsMenu.Instance);
        ProgramDriver.ClickButton(TutorialsMenu.Instance, "TutorialsMenu_Advanced");
        GameBoard board = PlayLevel("2");
        Assert.Equal(5, board.Width); Assert.Equal(7, board.Height); Assert.Equal(2, board.MoveLimit);
        Assert.Equal("_Advanced Tutorials", board.LevelFolderName);
        // The in-game help button's handler.
        InputHandling.Instance.btnInGameHelp_MouseDown();
        Shown(InGameHelpPopup.Instance);
    }

    [Fact]
    public void WhatsNewOpensFromTheSinglePlayerMenu()
    {
        OpenSinglePlayer("WhatsNew");
        Shown(WhatsNew.Instance);
    }

    // ---- Board rules ----

    private static GameBoard PlayText(string level)
    {
        ProgramDriver.ToMainMenu();
        Game.Instance.TryPlayGameBoard("Logic/LevelFolders/_Sampler/x.dat", level, 1, GameMode.Normal, AdventureClear.Clear, false, 1, true);
        GameBoard board = RunningBoard();
        BeforeLevelPopup.Instance.SetAllLocalAsViewed();
        return board;
    }
    private const string Reds = "Version:3\nSize:5|7\nGameStyle:1\nMoveLimit:1\nCanBePlayedInDemo:1\nBlockList:0,6,1,4|2,6,1,4|4,6,1,2";

    /// <summary>One emission chains through the same-coloured blocks it hits and clears them; clearing all wins the puzzle.</summary>
    [Fact]
    public void AnEmissionChainsSameColouredBlocksAndClearingAllWinsThePuzzle()
    {
        GameBoard board = PlayText(Reds);
        Assert.Equal(3, board.Blocks.Count);
        Emit(board, 0, 6);
        Assert.True(ProgramDriver.RunUntil(() => board.IsGameOver, 900), "not over: " + board.Blocks.Count);
        Assert.True(board.IsVictory);
        Assert.Equal(1, board.NumberOfMoves);
        Assert.Equal(3, board.TotalBlocksCleared);
    }

    /// <summary>An untimed Zen level has no objective, so it offers claim victory; confirmed, the game is won.</summary>
    [Fact]
    public void ClaimVictoryEndsAnUntimedZenGameWon()
    {
        GameBoard board = PlayText(Reds.Replace("GameStyle:1\nMoveLimit:1", "GameStyle:2"));
        BoardInputTests.ClickSide(GameDisplay.Instance.btnClaimVictoryArray[0]);
        Shown(ConfirmPopup.Instance);
        ProgramDriver.ClickButton(ConfirmPopup.Instance, "OK");
        Assert.True(ProgramDriver.RunUntil(() => board.IsGameOver, 300));
        Assert.True(board.IsVictory);
        Shown(GameOverPopup.Instance);
    }

    /// <summary>A puzzle whose colours can no longer make a chain of three is lost at once; so is one whose move limit is spent.</summary>
    [Fact]
    public void APuzzleThatCanNoLongerBeWonIsLost()
    {
        GameBoard board = PlayText(Reds.Replace("|4,6,1,2", ""));
        Assert.True(ProgramDriver.RunUntil(() => board.IsGameOver, 300));
        Assert.False(board.IsVictory);
        board = PlayText(Reds.Replace("0,6,1,4", "0,6,1,1") + "|1,6,2,1|3,6,2,1|0,5,2,1");
        Emit(board, 0, 6);
        Assert.True(ProgramDriver.RunUntil(() => board.IsGameOver, 900));
        Assert.False(board.IsVictory);
        Assert.Equal(1, board.NumberOfMoves);
    }

    /// <summary>In trial mode quick games are always allowed, other levels only with the demo flag.</summary>
    [Fact]
    public void TrialModeAllowsQuickGamesAndDemoLevelsOnly()
    {
        ProgramDriver.ToMainMenu();
        string d = "";
        GameBoard demo = GameBoard.Load(0, "Logic/LevelFolders/_DemoPuzzles/1.dat", false, false);
        GameBoard full = GameBoard.Load(0, "Logic/LevelFolders/First Steps/1.dat", false, false);
        Assert.False(demo.ContainsNonTrialContent(ref d));
        Assert.True(full.ContainsNonTrialContent(ref d));
        Assert.Null(GameBoard.Load(0, "Logic/LevelFolders/First Steps/1.dat", true, false));
        Shown(ConfirmPopup.Instance);
        ProgramDriver.ClickButton(ConfirmPopup.Instance, "OK");
        full.IsQuickGame = true;
        Assert.False(full.ContainsNonTrialContent(ref d));
    }

    // ---- Leaving a game ----

    /// <summary>The title screen: the main menu with its buttons, no game left behind it.</summary>
    internal static void AtTitle()
    {
        Shown(MainMenu.Instance);
        ProgramDriver.Button(MainMenu.Instance, "MainMenuTutorials");
        Assert.Equal(RunStatus.GameStart, Game.Instance.RunStatus);
        Assert.Empty(Game.Instance.GameBoards);
        Assert.Null(Game.Instance.CurrentAdventure);
    }

    /// <summary>
    /// Each way out of a game leads back to the title: a paused quick game through its menu and the
    /// single-player menu, a tutorial through the tutorials menu, a won tour puzzle's HUD button
    /// through the tour's Stop, and the adventure map's menu, which Esc first closes on the running map.
    /// </summary>
    [Fact]
    public void PausedOrFinishedGamesLeadBackToTheTitle()
    {
        OpenSinglePlayer("SinglePlayer_QuickGame");
        ProgramDriver.ClickButton(QuickGameMenu.Instance, "Play");
        RunningBoard();
        HostLoop.Key("Escape");
        Shown(QuickGameMenu.Instance);
        ProgramDriver.ClickButton(QuickGameMenu.Instance, "Back");
        Shown(SinglePlayerMenu.Instance);
        ProgramDriver.ClickButton(SinglePlayerMenu.Instance, "Back");
        AtTitle();

        ProgramDriver.ClickButton(MainMenu.Instance, "MainMenuTutorials");
        Shown(TutorialsMenu.Instance);
        ProgramDriver.ClickButton(TutorialsMenu.Instance, "TutorialsMenu_Advanced");
        PlayLevel("2");
        HostLoop.Key("Escape");
        Shown(TutorialsMenu.Instance);
        ProgramDriver.ClickButton(TutorialsMenu.Instance, "Back");
        AtTitle();

        Game.Instance.GameSettings.GuidedTourStage = 2;
        try
        {
            ProgramDriver.Click(GameDisplay.Instance.btnBackToTour);
            Shown(GuidedTourWindow.Instance);
            ProgramDriver.ClickButton(GuidedTourWindow.Instance, "GuidedTour_PuzzleButton");
            GameBoard board = PlayLevel("1");
            Emit(board, 0, 6);
            Assert.True(ProgramDriver.RunUntil(() => GameOverPopup.Instance.IsVisible && board.IsVictory, 900), "not won");
            ProgramDriver.ClickButton(GameOverPopup.Instance, "ViewBoard");
            Assert.True(ProgramDriver.RunUntil(() => GameDisplay.Instance.btnMainMenu.IsVisible, 120), "no menu button");
            ProgramDriver.Click(GameDisplay.Instance.btnMainMenu);
            Shown(GuidedTourWindow.Instance);
            ProgramDriver.ClickButton(GuidedTourWindow.Instance, "GuidedTour_StopGuidedTour");
            AtTitle();
        }
        finally { Game.Instance.GameSettings.GuidedTourStage = -1; }

        ProgramDriver.ClickButton(MainMenu.Instance, "MainMenuSinglePlayer");
        ProgramDriver.ClickButton(SinglePlayerMenu.Instance, "SinglePlayer_NewAdventure");
        Shown(TextboxInputPopup.Instance);
        HostLoop.Type("Away");
        ProgramDriver.ClickButton(TextboxInputPopup.Instance, "OK");
        Assert.True(ProgramDriver.RunUntil(() => Game.Instance.GameMode == GameMode.Adventure && Game.Instance.RunStatus == RunStatus.Running, 60), "no map");
        HostLoop.Key("Escape");
        Shown(SinglePlayerMenu.Instance);
        HostLoop.Key("Escape");
        Assert.True(ProgramDriver.RunUntil(() => !SinglePlayerMenu.Instance.IsVisible && Game.Instance.RunStatus == RunStatus.Running, 10), "map menu still open");
        ProgramDriver.Click(GameDisplay.Instance.btnMainMenu);
        Shown(SinglePlayerMenu.Instance);
        ProgramDriver.ClickButton(SinglePlayerMenu.Instance, "Back");
        AtTitle();
    }

    /// <summary>The HUD's Resume closes the pause menu, and the board's clock runs on.</summary>
    [Fact]
    public void ResumeClosesThePauseMenuAndTheBoardRunsOn()
    {
        OpenSinglePlayer("SinglePlayer_QuickGame");
        ProgramDriver.ClickButton(QuickGameMenu.Instance, "Play");
        GameBoard board = RunningBoard();
        HostLoop.Key("Escape");
        Shown(QuickGameMenu.Instance);
        int second = board.GameSecond;
        ProgramDriver.Click(GameDisplay.Instance.btnMainMenu);
        Assert.Equal(RunStatus.Running, Game.Instance.RunStatus);
        Assert.False(QuickGameMenu.Instance.IsVisible);
        Assert.True(ProgramDriver.RunUntil(() => board.GameSecond > second + 1, 300), "the board does not run on");
    }
}
