using UnityEngine;

/// <summary>
/// The host shares the first value with single player, so 0 is the default and means "runs the
/// simulation".
/// </summary>
public enum ProcessMode
{
	SinglePlayerOrMultiplayerHost,
	MultiplayerClient,
	/// <summary>
	/// Hosts for remote players only, with no local player.
	/// </summary>
	ServerOnly,
	/// <summary>
	/// The host and single player under the names other callers use: the simulation runs here and
	/// there is no connection to a server of its own.
	/// </summary>
	MultiplayerServer = SinglePlayerOrMultiplayerHost,
	Free = SinglePlayerOrMultiplayerHost
}
