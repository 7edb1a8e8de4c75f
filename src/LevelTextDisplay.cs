/*
 * A small palette-style window, pinned 6 pixels inside the game display's top-left corner, that
 * shows board text during or after play. Each pre-render picks the current board's text from
 * whether the game is over and won. It then sizes the label to the room the board leaves and
 * resets scrolling when the board's existence, the mode or the game-over state differs from the
 * previous frame. The three LastTime fields carry that previous-frame state.
 */
using UnityEngine;

public class LevelTextDisplay : AbstractZenmevelWindow
{
    public static LevelTextDisplay Instance = new LevelTextDisplay();

    private ZenmevelLabel label;
    private bool gameBoardExistedLastTime = false;
    private bool wasInGameModeLastTime = false;
    private bool gameWasOverLastTime = false;

    private LevelTextDisplay()
    {
        this.IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;
        // Read when the static Instance is created, so the camera logic and its skin must exist by
        // then.
        OverrideGUIStyle = MainCameraLogic.Instance.CurrentSkin.customStyles[5];
    }

    protected override void SubclassInit()
    {
        this.SetBounds(new Rect(6, 6, 50, 50));
        this.ToolbarText = "";

        this.ShouldRepositionAutomaticallyWithChangeInControlSize = false;

        this.label = this.AddLabel(20, 0, "");
        this.label.UseScrolling = true;
        this.label.childBounds.height = this.Bounds.height;
    }

    public void Reset()
    {
        // Guarded because Reset can run before SubclassInit has created the label.
        if (label != null)
            this.label.ResetScrolling();
    }
    protected override void SubclassPreShow()
    {
        this.label.ResetScrolling();
    }
    protected override bool SubclassPreRender()
    {
        bool gameBoardExists = Game.Instance.CurrentGameBoard != null;
        // Without a board, only the existence flag is updated. The method returns before
        // repositioning, and the other two flags keep their old values.
        if (!gameBoardExists)
        {
            this.gameBoardExistedLastTime = false;
            return true;
        }
        bool inGameMode = Game.Instance.GameMode == GameMode.Normal || Game.Instance.GameMode == GameMode.LevelEditorTest;
        bool gameIsOver = Game.Instance.GetIsOverallGameOver(false);
        if (gameBoardExists && inGameMode)
        {
            string toDisplay = "";
            // During-play text is checked first, then win text, then loss text; an empty string
            // skips that choice. If none applies, a label that still shows text is blanked.
            if (!gameIsOver && Game.Instance.CurrentGameBoard.DuringPlayText != "")
                toDisplay = Game.Instance.CurrentGameBoard.DuringPlayText;
            else if (gameIsOver && Game.Instance.CurrentGameBoard.IsVictory && Game.Instance.CurrentGameBoard.AfterWinText != "")
                toDisplay = Game.Instance.CurrentGameBoard.AfterWinText;
            else if (gameIsOver && !Game.Instance.CurrentGameBoard.IsVictory && Game.Instance.CurrentGameBoard.AfterLossText != "")
                toDisplay = Game.Instance.CurrentGameBoard.AfterLossText;
            else if (this.label.GetText() != "")
                toDisplay = ""; //to trigger a redraw, set to blank, until next cycle

            this.label.SetText(toDisplay, FontType.BlackSmall);

            // Example: a board 400 pixels high gives 600 - 400 - 12 = 188. That value is capped at
            // the label's inner height, then raised to at least 50, so the minimum wins over the
            // cap.
            int newHeightInGameArea = 600
                - Game.Instance.CurrentGameBoard.EffectiveDisplayPixelHeight - 6 - 6; //subtract 6 for the offsets on either side

            if (newHeightInGameArea < 1)
                newHeightInGameArea = 1; // can't be zero, nor negative
            if (newHeightInGameArea > this.label.innerRect.height)
                newHeightInGameArea = Mathf.RoundToInt(this.label.innerRect.height); // don't go beyond the real size
            if (newHeightInGameArea < 50)
                newHeightInGameArea = 50; // set to 50 at a minimum

            this.label.SetBounds(new Rect(0,0,320, newHeightInGameArea));
            this.SetFromControls();

            // Any change since the previous frame scrolls the new text back to its start.
            if ((gameBoardExistedLastTime != gameBoardExists) ||
                wasInGameModeLastTime != inGameMode ||
                gameIsOver != gameWasOverLastTime)
            {
                this.label.ResetScrolling();
            }
        }

        // Repositioned every frame, whether or not a game mode is active.
        this.SetPosition(GameDisplay.Instance.EffectiveLeft + 6, GameDisplay.Instance.EffectiveTop + 6);

        this.gameBoardExistedLastTime = gameBoardExists;
        this.wasInGameModeLastTime = inGameMode;
        this.gameWasOverLastTime = gameIsOver;
        return true;
    }
}
