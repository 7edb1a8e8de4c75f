/// <summary>
/// GameStart is 0, so a new status starts there before Running or Paused.
/// </summary>
public enum RunStatus
{
	GameStart,
	Running,
	Paused
}
