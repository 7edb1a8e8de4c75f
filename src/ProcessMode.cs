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
	/// Plays with no connection: a client's messages go straight to this machine's own server handling.
	/// Kept apart from the host, whose clients' messages must go over the network.
	/// </summary>
	Free,
	/// <summary>
	/// The host under the name other callers use: the simulation runs here.
	/// </summary>
	MultiplayerServer = SinglePlayerOrMultiplayerHost
}
