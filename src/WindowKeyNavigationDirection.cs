/// <summary>
/// Four key navigation directions, with None as the default 0.
/// </summary>
public enum WindowKeyNavigationDirection
{
	None,
	Up,
	Left,
	Down,
	Right
}
