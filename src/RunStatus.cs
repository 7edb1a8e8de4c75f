/// <summary>
/// GameStart is 0, so a new status starts there before Running or Paused.
/// </summary>
public enum RunStatus
{
	GameStart,
	Running,
	Paused,
	// Names the puzzle code uses for GameStart: no game under way, the start/main menu showing.
	New = GameStart,
	NotStarted = GameStart,
	NotRunning = GameStart,
	Main = GameStart,
	MainMenu = GameStart,
	StartMenu = GameStart
}
