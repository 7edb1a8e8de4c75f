using System.Linq;
using Xunit;
using Zenmevel.HotM.Core;

/// <summary>Board input and in-game controls in a running quick game.</summary>
public class BoardInputTests
{
    /// <summary>Main menu -> single player -> quick game -> play, until the board runs.</summary>
    internal static GameBoard StartQuickGame(params GameStyle[] styles)
    {
        ProgramDriver.ToMainMenu();
        Game.Instance.GameSettings.LastSelectedGameStyles.Clear(); // the player's saved choice, which the menu restores
        Game.Instance.GameSettings.LastSelectedGameStyles.AddRange(styles);
        ProgramDriver.ClickButton(MainMenu.Instance, "MainMenuSinglePlayer");
        ProgramDriver.ClickButton(SinglePlayerMenu.Instance, "SinglePlayer_QuickGame");
        Assert.True(ProgramDriver.RunUntil(() => QuickGameMenu.Instance.IsVisible, 10));
        ProgramDriver.ClickButton(QuickGameMenu.Instance, "Play");
        Assert.True(ProgramDriver.RunUntil(() => Game.Instance.RunStatus == RunStatus.Running && Game.Instance.CurrentGameBoard != null && Game.Instance.CurrentGameBoard.Blocks.Count > 0, 600), "no running board");
        return Game.Instance.CurrentGameBoard;
    }

    /// <summary>Left click in the middle of the block, where the board draws it.</summary>
    internal static void ClickBlock(GameBoard board, Block block)
    {
        float scale = board.UseRenderScale ? board.RenderScale : 1f;
        HostLoop.Click(GameDisplay.Instance.EffectiveLeft + board.LocationX + (block.XSim / 1000 + 23) * scale,
            GameDisplay.Instance.EffectiveTop + board.LocationY + (block.YSim / 1000 + 23) * scale);
    }

    /// <summary>A left click on a block emits from it (or shakes it when it cannot).</summary>
    [Fact]
    public void ClickingABlockEmitsIt()
    {
        GameBoard board = StartQuickGame();
        Assert.True(ProgramDriver.RunUntil(() => board.GameCycle > 5 && board.Blocks.Any(b => b.CanTryEmit(true) && b.YSim >= 0), 300));
        Block block = board.Blocks.Where(b => b.CanTryEmit(true) && b.YSim >= 0).OrderBy(b => -b.XSim).First();
        ClickBlock(board, block);
        Assert.True(ProgramDriver.RunUntil(() => block.CurrentChain != null || block.WholeBlockShaker != null, 30), "the click did not reach the block");
    }

    /// <summary>The arrow keys move the keyboard cursor; I/J/K/L turn the block under it.</summary>
    [Fact]
    public void AKeyTurnsTheBlockUnderTheKeyboardCursor()
    {
        GameBoard board = StartQuickGame();
        InputHandling input = InputHandling.Instance;
        HostLoop.Key("UpArrow");
        Assert.True(input.SecondaryCursorIsActive);
        Block block = Game.Instance.GetBlockAtRowCol(board, input.SecondaryCursorRow, input.SecondaryCursorColumn);
        Assert.NotNull(block);
        bool horizontal = block.Direction == BlockDirection.Left || block.Direction == BlockDirection.Right || block.Direction == BlockDirection.LeftRight;
        HostLoop.Key(horizontal ? "I" : "J");
        BlockDirection[] expected = horizontal ? new[] { BlockDirection.Up, BlockDirection.UpDown } : new[] { BlockDirection.Left, BlockDirection.LeftRight };
        Assert.True(ProgramDriver.RunUntil(() => block.IsDirectionLocked || expected.Contains(block.Direction), 30), "block is still " + block.Direction);
    }

    /// <summary>A tap of an arrow key moves the keyboard cursor one cell; held, it repeats once per KeyboardSpeed game cycles.</summary>
    [Fact]
    public void AnArrowTapMovesTheCursorOneCellAndHoldingRepeats()
    {
        GameBoard board = StartQuickGame();
        InputHandling input = InputHandling.Instance;
        int row = input.SecondaryCursorRow, speed = Game.Instance.GameSettings.KeyboardSpeed;
        System.Func<int> moved = () => (input.SecondaryCursorRow - row + board.Height) % board.Height;
        int[] after = { 1, 3, 2, 0 }; // tap and hold down, then tap and hold up: back where it started
        for (int i = 0; i < 2; i++)
        {
            UnityEngine.KeyCode key = i == 0 ? UnityEngine.KeyCode.DownArrow : UnityEngine.KeyCode.UpArrow;
            long cycle = board.GameCycle;
            HostLoop.Key(key.ToString());
            Assert.Equal(after[2 * i], moved());
            Assert.True(ProgramDriver.RunUntil(() => board.GameCycle > cycle + speed, 60)); // past the repeat wait
            cycle = board.GameCycle;
            UnityEngine.EngineHost.Key(key, true);
            Assert.True(ProgramDriver.RunUntil(() => moved() == after[2 * i + 1], 120), "holding did not repeat");
            UnityEngine.EngineHost.Key(key, false);
            Assert.True(board.GameCycle - cycle >= speed, "repeats came faster than KeyboardSpeed");
        }
    }

    /// <summary>Esc pauses and opens the quick-game menu; Esc again closes it and runs on.</summary>
    [Fact]
    public void EscapeOpensTheInGameMenuAndPauses()
    {
        StartQuickGame();
        HostLoop.Key("Escape");
        Assert.Equal(RunStatus.Paused, Game.Instance.RunStatus);
        Assert.True(ProgramDriver.RunUntil(() => QuickGameMenu.Instance.IsVisible, 10));
        HostLoop.Key("Escape");
        Assert.Equal(RunStatus.Running, Game.Instance.RunStatus);
    }

    /// <summary>Holding F fast-forwards the keyboard player's board; letting go stops it.</summary>
    [Fact]
    public void HoldingFastForwardSpeedsTheBoard()
    {
        GameBoard board = StartQuickGame();
        UnityEngine.EngineHost.Key(UnityEngine.KeyCode.F, true);
        Assert.True(ProgramDriver.RunUntil(() => board.LastSetIsFastForwarding, 5));
        UnityEngine.EngineHost.Key(UnityEngine.KeyCode.F, false);
        Assert.True(ProgramDriver.RunUntil(() => !board.LastSetIsFastForwarding, 5));
    }

    /// <summary>Quit on the title screen asks first; Cancel keeps the program running.</summary>
    [Fact]
    public void QuitAsksFirst()
    {
        ProgramDriver.ToMainMenu();
        Assert.True(ProgramDriver.RunUntil(() => GameDisplay.Instance.btnQuit != null && GameDisplay.Instance.btnQuit.IsVisible, 10), "no quit button");
        ProgramDriver.Click(GameDisplay.Instance.btnQuit);
        Assert.True(ProgramDriver.RunUntil(() => ConfirmPopup.Instance.IsVisible, 10), "no confirmation");
        ProgramDriver.ClickButton(ConfirmPopup.Instance, "Cancel");
        Assert.False(UnityEngine.EngineHost.QuitRequested);
        Assert.False(ConfirmPopup.Instance.IsVisible);
    }
    /// <summary>Restart asks first; OK starts a fresh board.</summary>
    [Fact]
    public void RestartButtonAsksThenStartsAFreshBoard()
    {
        GameBoard board = StartQuickGame();
        ProgramDriver.Click(GameDisplay.Instance.btnRestart);
        Assert.True(ProgramDriver.RunUntil(() => ConfirmPopup.Instance.IsVisible, 10), "no confirmation");
        ProgramDriver.ClickButton(ConfirmPopup.Instance, "OK");
        Assert.True(ProgramDriver.RunUntil(() => Game.Instance.CurrentGameBoard != board && Game.Instance.RunStatus == RunStatus.Running, 300), "no fresh board");
    }

    /// <summary>The in-game help button pauses and shows the help.</summary>
    [Fact]
    public void HelpButtonPausesAndShowsHelp()
    {
        StartQuickGame();
        ProgramDriver.Click(GameDisplay.Instance.btnInGameHelp);
        Assert.True(ProgramDriver.RunUntil(() => InGameHelpPopup.Instance.IsVisible, 10), "no help");
        Assert.Equal(RunStatus.Paused, Game.Instance.RunStatus);
    }

    /// <summary>In an item game, key 1 picks up the palette's first item onto the mouse (keyboard cursor idle) and a click on the board uses it up.</summary>
    [Fact]
    public void ItemKeyThenClickUsesTheItem()
    {
        GameBoard board = StartQuickGame(GameStyle.ItemSurvival);
        Assert.True(ProgramDriver.RunUntil(() => board.ItemsInPalette[0] != null && !InputHandling.Instance.SecondaryCursorIsActive, 1500), "no item");
        HostLoop.Key("Alpha1");
        Assert.Same(board.ItemsInPalette[0], InputHandling.Instance.UsableItemLoadedIntoPrimaryCursor);
        ClickBlock(board, board.Blocks.Where(b => b.YSim >= 0).OrderBy(b => -b.XSim).First());
        Assert.True(ProgramDriver.RunUntil(() => board.ItemsInPalette[0] == null, 30), "item not used");
        Assert.Null(InputHandling.Instance.UsableItemLoadedIntoPrimaryCursor);
    }

    /// <summary>A running game counts its seconds into the all-time statistics.</summary>
    [Fact]
    public void PlayedSecondsAreCounted()
    {
        StartQuickGame();
        long before = Game.Instance.GameSettings.AllTimeStatistics.SecondsPlayed;
        Assert.True(ProgramDriver.RunUntil(() => Game.Instance.GameSettings.AllTimeStatistics.SecondsPlayed > before, 200));
    }

    /// <summary>Clicks a board-side image button where it is placed.</summary>
    internal static void ClickSide(ZenmevelCustomButton b)
    {
        Assert.True(ProgramDriver.RunUntil(() => b.IsVisible, 30), "button not shown");
        HostLoop.RunFrames(1);
        HostLoop.Click(b.childBounds.x + 16, b.childBounds.y + 16);
        HostLoop.RunFrames(2);
    }

    /// <summary>A timed Zen game offers admit defeat; confirmed, the game ends lost with the results shown.</summary>
    [Fact]
    public void AdmitDefeatAsksThenEndsTheGameLost()
    {
        GameBoard board = StartQuickGame(GameStyle.Zen);
        Assert.False(GameDisplay.Instance.btnClaimVictoryArray[0].IsVisible);
        ClickSide(GameDisplay.Instance.btnAdmitDefeatArray[0]);
        Assert.True(ProgramDriver.RunUntil(() => ConfirmPopup.Instance.IsVisible, 10), "no confirmation");
        ProgramDriver.ClickButton(ConfirmPopup.Instance, "OK");
        Assert.True(ProgramDriver.RunUntil(() => board.IsGameOver && GameOverPopup.Instance.IsVisible, 300), "not over");
        Assert.False(board.IsVictory);
    }

    /// <summary>The full-screen button flips the screen mode and the saved setting; a second click flips it back.</summary>
    [Fact]
    public void FullScreenButtonTogglesTheScreenMode()
    {
        ProgramDriver.ToMainMenu();
        bool was = UnityEngine.Screen.fullScreen;
        int width = UnityEngine.Screen.width;
        for (int i = 1; i <= 2; i++)
        {
            ClickSide(GameDisplay.Instance.btnFullScreen);
            Assert.Equal(was ^ i == 1, UnityEngine.Screen.fullScreen);
            Assert.Equal(UnityEngine.Screen.fullScreen, Game.Instance.GameSettings.IsFullscreen);
        }
        Assert.Equal(width, UnityEngine.Screen.width);
    }
}
