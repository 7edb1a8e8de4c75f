/*
 * Tracks one player account for multiplayer: its key id, username, current connection index and
 * server slot, plus the server's view of whether it is connected. On the server, each incoming
 * message should go through ServerOnly_NoteJustReceivedMessageFromThisAccount, which stamps the
 * time, clears the stale-check counter and marks the account connected. A periodic call to
 * ServerOnly_CheckForNeedToAutoDisconnectDueToInactivity counts checks made while that stamp is
 * over 30 seconds old, and reports a disconnect once the count passes 100. SetIsConnected mirrors
 * the connected flag into ServerSaysThisPlayerAccountIsActiveNonSim on the server, and that flag
 * is serialized only for network transfer.
 */
using System;
using System.IO;


using Object = UnityEngine.Object;
using Path = System.IO.Path;
using File = System.IO.File;
using Directory = System.IO.Directory;

public class PlayerAccount {

	public int PlayerPrimaryKeyID;
	/// <summary>
	/// A value of -1 means no live connection; HandleAccountHasDisconnected restores it, and both
	/// sending methods pass it to the server wrapper as the target.
	/// </summary>
	public int CurrentConnectionIndex = -1;
	public int SlotOnServer = -1;
	public string Username;
	public bool ServerSaysThisPlayerAccountIsActiveNonSim;


	/// <summary>
	/// Initialised when the account object is built, so a new account starts with a full 30-second
	/// grace period before stale checks begin counting.
	/// </summary>
	System.DateTime serverOnly_TimeOfLastMessageReceivedFromThisAccount = System.DateTime.Now;
	bool isConnected = false;
	/// <summary>
	/// Number of consecutive stale checks; it is reset to 0 whenever a message arrives or the
	/// account disconnects.
	/// </summary>
	int numberOfChecksSinceTimeOfLastMessageWasInActiveRange = 0;


	PlayerAccount() { }

	/// <summary>
	/// On a client this asserts and returns false. On the server, the local host's own account
	/// always counts as connected, and in a non-multiplayer world every other account is false. Any
	/// other case returns the cached flag.
	/// </summary>
	public bool DoNotReferenceOnClient_IsConnected {
		get {
			if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
			{
				ZenmevelDebugging.ProcessAssertionFailure( "Unsupported use: PlayerAccount.IsConnected referenced when ProcessMode==MultiplayerClient" );
				return false;
			}
			if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerServer )
			{
				if ( Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID == PlayerPrimaryKeyID )
					return true;
				else if ( !World.Instance.IsMultiplayer )
					return false;
			}
			return isConnected;
		}
	}
	public void SetIsConnected( bool IsConnected ) {
		// The early return means the server-side active flag is written only when the connected
		// state actually changes.
		if ( isConnected == IsConnected )
			return;
		isConnected = IsConnected;
		if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerServer ) {
			this.ServerSaysThisPlayerAccountIsActiveNonSim = isConnected;
		}
	}

	public void ServerOnly_NoteJustReceivedMessageFromThisAccount() {
		if ( Game.Instance.ProcessMode != ProcessMode.MultiplayerServer ) 
			ZenmevelDebugging.TellTheDeveloper( "PlayerAccount.ServerOnly_NoteJustReceivedMessageFromThisAccount called when not on server!" );

		serverOnly_TimeOfLastMessageReceivedFromThisAccount = System.DateTime.Now;
		this.numberOfChecksSinceTimeOfLastMessageWasInActiveRange = 0;
		SetIsConnected( true );
	}
	/// <summary>
	/// Returns true if we should auto-disconnect this user
	/// </summary>
	/// <returns></returns>
	public bool ServerOnly_CheckForNeedToAutoDisconnectDueToInactivity() {
		if ( Game.Instance.ProcessMode != ProcessMode.MultiplayerServer ) 
			ZenmevelDebugging.TellTheDeveloper( "PlayerAccount.ServerOnly_CheckForNeedToAutoDisconnectDueToInactivity called when not on server!" );

		if ( Game.Instance.LocalPlayerAccount == this )
			return false;

		// Example: the last message was 31 seconds ago, so the stamp is earlier than now minus 30
		// seconds and the counter rises. True is first returned on the 101st such check in a row.
		if ( serverOnly_TimeOfLastMessageReceivedFromThisAccount.CompareTo( System.DateTime.Now.AddSeconds( -30 ) ) < 0 ) {
			//we haven't received a message from this person in 30 seconds, so count that check
			this.numberOfChecksSinceTimeOfLastMessageWasInActiveRange++;
			if ( this.numberOfChecksSinceTimeOfLastMessageWasInActiveRange > 100 )
				return true;
		}
		return false;
	}

	/// <summary>
	/// The key comes from World.GetNextPlayerPrimaryKeyID, and the account is registered in
	/// World.AllPlayerAccounts before it is returned.
	/// </summary>
	public static PlayerAccount CreateBrandNew( string Username ) {
		PlayerAccount ToReturn = new PlayerAccount();
		ToReturn.PlayerPrimaryKeyID = World.Instance.GetNextPlayerPrimaryKeyID();
		ToReturn.Username = Username;

		World.Instance.AllPlayerAccounts.Add( ToReturn );
		return ToReturn;
	}

	/// <summary>
	/// Field order must match DeserializeFrom: id, username, then the active flag only when going
	/// over the network.
	/// </summary>
	public void SerializeTo( ZenmevelSerializationBuffer OutputBuffer, bool IsForSendingOverNetwork ) {
		OutputBuffer.AddItem( PlayerPrimaryKeyID );
		OutputBuffer.AddItem( Username );
		if ( IsForSendingOverNetwork ) {
			OutputBuffer.AddItem( ServerSaysThisPlayerAccountIsActiveNonSim );
		}
	}

	public static PlayerAccount DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer,
		WorldSerializationVersion WorldDeserializationVersion, 
		bool IsLoadingFromNetwork,
		GameVersion GameVersionIfLoadingPlayerOrNPCFromDisk ) {

		PlayerAccount ToReturn = new PlayerAccount();
		ToReturn.PlayerPrimaryKeyID = InputBuffer.ReadInt32();
		ToReturn.Username = InputBuffer.ReadString();

		if ( IsLoadingFromNetwork ) {
			ToReturn.ServerSaysThisPlayerAccountIsActiveNonSim = InputBuffer.ReadBool();
		}

		// Keeps GlobalLastPlayerPrimaryKeyID at the largest id loaded so far; loading ids 5, 12
		// and 7 leaves it at 12.
		if ( World.Instance.GlobalLastPlayerPrimaryKeyID < ToReturn.PlayerPrimaryKeyID ) {
			World.Instance.GlobalLastPlayerPrimaryKeyID = ToReturn.PlayerPrimaryKeyID;
		}

		return ToReturn;
	}

	public void ServerOnlySendMessageToThisAccount( NetworkMessageType NetworkMessageType, ZenmevelSerializationBuffer OutputBuffer ) {

		NetworkServerWrapper.Instance.SendPerConnectionIndexMessage( false, NetworkMessageType, OutputBuffer.ToString(), this.CurrentConnectionIndex );
	}

	public void HandleAccountHasDisconnected() {
		SetIsConnected( false );
		this.CurrentConnectionIndex = -1;
		this.SlotOnServer = -1;
		this.numberOfChecksSinceTimeOfLastMessageWasInActiveRange = 0;
	}

	public string GetNameForShowingToOtherPlayers() {
		// Example: username "Pilot" with id 7 gives "Pilot (#7)".
		return Username + " (#" + PlayerPrimaryKeyID + ")";
	}

	public void KickPlayer( bool IsDueToSomeoneElseConnectingWithSameName ) {
		NetworkServerWrapper.Instance.SendPerConnectionIndexMessage( false,
			IsDueToSomeoneElseConnectingWithSameName ? NetworkMessageType.C_NotifyOfAdminKickDueToSomeoneElseConnectingWithSameName : NetworkMessageType.C_NotifyOfAdminKick,
			string.Empty,
			this.CurrentConnectionIndex );
		// A kick caused by a duplicate name sends its notice but leaves this account's connection
		// index, slot and connected flag as they are.
		if ( !IsDueToSomeoneElseConnectingWithSameName )
			HandleAccountHasDisconnected();
	}
}
