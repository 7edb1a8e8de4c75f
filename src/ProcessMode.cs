using UnityEngine;

/// <summary>
/// The host shares the first value with single player, so 0 is the default and means "runs the
/// simulation".
/// </summary>
public enum ProcessMode
{
	SinglePlayerOrMultiplayerHost,
	MultiplayerClient
}
