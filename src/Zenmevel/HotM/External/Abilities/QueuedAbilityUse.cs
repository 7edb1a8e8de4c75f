using System;
using System.Linq;
using Zenmevel.Universal;
namespace Zenmevel.HotM.External.Abilities;
/// <summary>
/// One ability request. The same object is executed by the sender, the server and remote clients;
/// HasAlreadyBeenProcessed picks the re-run-and-echo path over the first-run path.
/// </summary>
public class QueuedAbilityUse
{
	public int SendingPlayerAccountID = -1;
	public int MessageID = -1;
	public AbilityTypeData AbilityTypeData;
	public ZenmevelPoint OriginPoint;
	public ZenmevelPoint TargetPoint;
	public int IntMagnitude;
	public float FloatMagnitude;
	public bool UsingDevDebugOverride;

	//for cases where you need the player ID that the command is ABOUT, not the one that SENT it,
	//especially useful for dev commands, but also for things like giving money or ships, or even
	//viewing another player's score or map
	public int TargetPlayerAccountID = -1;
	public AdminCommandType AdminCommandType;
	public string StringValueToActOn = string.Empty;
	public bool RelatedBool = false;
	public PlanetRawResourceType RelatedResource;
	public NodeBuildingType RelatedBuilding;
	public TechType RelatedTech;
	public ShipType RelatedShipType;
	public RaceType RelatedFirstRace;
	public RaceType RelatedSecondRace;
	public AcutianIndustryType RelatedIndustry;
	public AndorPartyType RelatedParty;
	public DiseaseType RelatedDisease;
	public EvidenceType RelatedEvidenceType;
	public BribeType RelatedBribeType;
	public PilotType RelatedPilotType;
	public int RelatedContractQuantity;
	public MetaMapNodeType RelatedNodeType;

	public int CameFromMultiplayerClientConnectionIndex = -1;

	public AbilityUseResult Result;

	//client-side used only
	public bool hasTriggeredFadeOut = false;
	public bool HasAlreadyBeenProcessed = false;
	public float SecondsSinceSentToTheServer = 0f;
	public bool IsWaitingOnResponseFromServer = false;

	private QueuedAbilityUse() { } //must use Create calls
	private static int NextMessageID = 1;

	/// <summary>
	/// Leaves SendingPlayerAccountID at -1 and does not advance NextMessageID; callers supply both,
	/// as DeserializeFrom does.
	/// </summary>
	public static QueuedAbilityUse Create( AbilityType AbilityType, int MessageID )
	{
		QueuedAbilityUse result = new QueuedAbilityUse() { AbilityTypeData = AbilityType.GetData(),
			MessageID = MessageID	};
		return result;
	}

	// Note that this is only meant for use in singleplayer.  Use GameCommand.Create in multiplayer.
	public static QueuedAbilityUse Create( AbilityType AbilityType )
	{
		QueuedAbilityUse result = Create( AbilityType, NextMessageID );
		if (Game.Instance.LocalPlayerAccount != null)
		{
			result.SendingPlayerAccountID = Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID;
		}
		else
		{
			result.SendingPlayerAccountID = -1;
		}
		// IDs come from one static counter and stay within 1 to int.MaxValue - 1: reaching
		// int.MaxValue wraps back to 1, so 0 and negatives are never issued here.
		NextMessageID++;
		if ( NextMessageID >= int.MaxValue )
			NextMessageID = 1;

		return result;
	}

	/// <summary>
	/// Field order is the wire format and must match DeserializeFrom read for read. It differs from
	/// declaration order (RelatedBool after IntMagnitude, PilotType before BribeType), so change
	/// both methods together.
	/// </summary>
	public void SerializeTo(ZenmevelSerializationBuffer OutputBuffer)
	{
		OutputBuffer.AddItem((Int32)AbilityTypeData.Type);
		OutputBuffer.AddItem(SendingPlayerAccountID);
		OutputBuffer.AddItem(MessageID);
		OutputBuffer.AddItem(OriginPoint.X);
		OutputBuffer.AddItem(OriginPoint.Y);
		OutputBuffer.AddItem(TargetPoint.X);
		OutputBuffer.AddItem(TargetPoint.Y);
		OutputBuffer.AddItem(IntMagnitude);
		OutputBuffer.AddItem(RelatedBool);
		OutputBuffer.AddItem(FloatMagnitude);
		OutputBuffer.AddItem(UsingDevDebugOverride);
		OutputBuffer.AddItem(TargetPlayerAccountID);
		OutputBuffer.AddItem((Int32)AdminCommandType);
		OutputBuffer.AddItem(StringValueToActOn);
		OutputBuffer.AddItem((Int32)RelatedResource);
		OutputBuffer.AddItem((Int32)RelatedBuilding);
		OutputBuffer.AddItem((Int32)RelatedTech);
		OutputBuffer.AddItem((Int32)RelatedShipType);
		OutputBuffer.AddItem((Int32)RelatedFirstRace);
		OutputBuffer.AddItem((Int32)RelatedSecondRace);
		OutputBuffer.AddItem((Int32)RelatedIndustry);
		OutputBuffer.AddItem((Int32)RelatedParty);
		OutputBuffer.AddItem((Int32)RelatedDisease);
		OutputBuffer.AddItem((Int32)RelatedEvidenceType);
		OutputBuffer.AddItem((Int32)RelatedPilotType);
		OutputBuffer.AddItem((Int32)RelatedBribeType);
		OutputBuffer.AddItem(RelatedContractQuantity);
		OutputBuffer.AddItem((Int32)RelatedNodeType);

		// A presence flag precedes the optional Result so the reader knows whether to read one.
		OutputBuffer.AddItem(Result != null);
		if (Result != null)
		{
			Result.SerializeTo(OutputBuffer);
		}
	}

	public static QueuedAbilityUse DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer)
	{
		AbilityType ability = (AbilityType)InputBuffer.ReadInt32();
		int sending = InputBuffer.ReadInt32();
		int messageID = InputBuffer.ReadInt32();

		// The counter is not consumed here; the sender ID from the stream replaces the -1 that
		// Create leaves.
		QueuedAbilityUse result = Create(ability, messageID);
		result.SendingPlayerAccountID = sending;
		result.OriginPoint.X = InputBuffer.ReadInt32();
		result.OriginPoint.Y = InputBuffer.ReadInt32();
		result.TargetPoint.X = InputBuffer.ReadInt32();
		result.TargetPoint.Y = InputBuffer.ReadInt32();
		result.IntMagnitude = InputBuffer.ReadInt32();
		result.RelatedBool = InputBuffer.ReadBool();
		result.FloatMagnitude = InputBuffer.ReadFloat();
		result.UsingDevDebugOverride = InputBuffer.ReadBool();
		if (result.UsingDevDebugOverride && !Game.Instance.IsDeveloperMode)
		{
			result.UsingDevDebugOverride = false; //disallow for players not in dev mode
		}
		result.TargetPlayerAccountID = InputBuffer.ReadInt32();
		result.AdminCommandType = (AdminCommandType)InputBuffer.ReadInt32();
		result.StringValueToActOn = InputBuffer.ReadString();
		result.RelatedResource = (PlanetRawResourceType)InputBuffer.ReadInt32();
		result.RelatedBuilding = (NodeBuildingType)InputBuffer.ReadInt32();
		result.RelatedTech = (TechType)InputBuffer.ReadInt32();
		result.RelatedShipType = (ShipType)InputBuffer.ReadInt32();
		result.RelatedFirstRace = (RaceType)InputBuffer.ReadInt32();
		result.RelatedSecondRace = (RaceType)InputBuffer.ReadInt32();
		result.RelatedIndustry = (AcutianIndustryType)InputBuffer.ReadInt32();
		result.RelatedParty = (AndorPartyType)InputBuffer.ReadInt32();
		result.RelatedDisease = (DiseaseType)InputBuffer.ReadInt32();
		result.RelatedEvidenceType = (EvidenceType)InputBuffer.ReadInt32();
		result.RelatedPilotType = (PilotType)InputBuffer.ReadInt32();
		result.RelatedBribeType = (BribeType)InputBuffer.ReadInt32();
		result.RelatedContractQuantity = InputBuffer.ReadInt32();
		result.RelatedNodeType = (MetaMapNodeType)InputBuffer.ReadInt32();


		bool hasResult = InputBuffer.ReadBool();
		if (hasResult)
		{
			// The marker holds a single use, so nested deserialization is refused rather than
			// overwriting it; finally clears it even when reading the Result throws.
			if (Game.Instance.IsInAbilityDeserializationOrProcessing != null)
				throw new Exception("AbilityUseResult.DeserializeFrom called from within ability deserialization or processing");
			Game.Instance.IsInAbilityDeserializationOrProcessing = result; //this necessary so any objects created have this set as their OriginatingQueuedAbilityUse, so we can know if they are coming from DeSerialization or not
			try
			{
				result.Result = AbilityUseResult.DeserializeFrom(InputBuffer);
			}
			finally
			{
				Game.Instance.IsInAbilityDeserializationOrProcessing = null;
			}
		}

		return result;
	}

	/// <summary>
	/// Returns true if complete, false if it needs to be reprocessed for a future tick
	/// </summary>
	public bool TryExecute()
	{
		AbilityTypeData abilityAbilityTypeData = Ability.GetTypeData( AbilityTypeData.Type );
		// The multiplayer model, together with ProcessMode, decides which path below runs and
		// whether the use is executed, echoed or sent to the server.
		AbilityMultiplayerModelType multiplayerModel = AbilityMultiplayerModelType.NotSet;
		multiplayerModel = Ability.GetMultiplayerModelType( AbilityTypeData.Type );

		// This is the TryExecute stage of processing which also needs to deal with sending the ability in the event
		// that we are a server receiving a request and forwarding it off to the remote clients.
		if ( HasAlreadyBeenProcessed )
		{
			#region Already Processed Abilities - Reserialize Them
			// We already ran once, this means we are a server who received a 
			// request and then processed it. Now we need to resend to all the 
			// remote clients.

			if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerServer )
			{
				// Combinations that should not reach a re-run are treated as complete without
				// executing, so they leave the queue; the assertion fires only in developer mode.
				switch ( multiplayerModel )
				{
					case AbilityMultiplayerModelType.ProcessOnClientOnly:
						{
							// This should not be possible!
							if ( Game.Instance.IsDeveloperMode )
								ZenmevelDebugging.ProcessAssertionFailure( "QueuedAbilityUse.TryExecute: ProcessMode==MultiplayerServer but Model==ProcessOnClientOnly! (" + AbilityTypeData.Type + ")" );
							return true;
						}
					case AbilityMultiplayerModelType.MustBeRequestedByServerProcessOnServerPlaybackOnClients:
					case AbilityMultiplayerModelType.MayBeRequestedByClientOrServerProcessOnServerPlaybackOnClients:
					case AbilityMultiplayerModelType.MustBeRequestedByClientProcessOnServerPlaybackOnClients:
						{
							// This should not be possible!
							if ( Game.Instance.IsDeveloperMode )
								ZenmevelDebugging.ProcessAssertionFailure( "QueuedAbilityUse.TryExecute: ProcessMode==MultiplayerServer, Model==(prefix)ProcessOnServerEchoToClients, but was already processed on client! (" + AbilityTypeData.Type + ")" );
							return true;
						}
				}
			}

			if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient)
			{
				switch (multiplayerModel)
				{
					case AbilityMultiplayerModelType.ProcessOnClientOnly:
						{
							// This should not be possible!
							if (Game.Instance.IsDeveloperMode)
								ZenmevelDebugging.ProcessAssertionFailure("QueuedAbilityUse.TryExecute: ProcessMode==MultiplayerClient and Model==ProcessOnClientOnly but was already processed! (" + AbilityTypeData.Type + ")");
							return true;
						}
				}
			}

			// A Result that arrived with the message is kept and passed to TryExecute rather than
			// replaced.
			if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerServer && Result == null ) //due to multiplayer pre-processing (and maybe in some cases playbck too?), we may already have a Result
				Result = AbilityUseResult.CreateNew();

			// AbortSimulationImmediately ends the use as complete with nothing echoed;
			// DeferExecution returns false so it is retried on a later tick. Only here does an
			// unset ResultType throw; the first-run paths assert and drop it.
			AbilityUseResultType tryExecuteResult = Ability.TryExecute( this, Result );
			if ( tryExecuteResult == AbilityUseResultType.AbortSimulationImmediately )
				return true;
			if ( tryExecuteResult == AbilityUseResultType.DeferExecution )
				return false;
			if ( Result.ResultType == AbilityUseResultType.None )
				throw new Exception( "QueuedAbilityUse.Execute: SinglePlayer case: Ability.Execute (" + AbilityTypeData.Type + ") did not populate this.Result.ResultType!" );

			// Serialized after execution, so the Result travels with the echo; the client that
			// sent the request is excluded by its connection index.
			if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerServer && ! abilityAbilityTypeData.ShouldNotBeSentToRemoteClients )
			{
				//then send it to all OTHER clients, but before any game simulation tick is processed
				ZenmevelSerializationBuffer outputBuffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
				// The temporary buffer is released in finally even if serializing or sending
				// throws.
				try
				{
					SerializeTo( outputBuffer );
					World.Instance.ServerOnlySendToAllPlayersExcept(
						NetworkMessageType.C_NotifyOfAbilityUse, outputBuffer,
						CameFromMultiplayerClientConnectionIndex );
				}
				finally
				{
					ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
				}
			}
			#endregion
		}
		else
		{
			#region Process Abilities - Serialize Them
			// An ability that has not yet been processed.

			// Normal run; // We are in SinglePlayer or we are about to serialize it to the server so send it off and wait for it to come back to me.
			switch ( Game.Instance.ProcessMode )
			{
				// The host executes first, then sends the use with its Result to every online
				// account but its own.
				case ProcessMode.SinglePlayerOrMultiplayerHost:
					{
						// We are a front end server
						Result = AbilityUseResult.CreateNew();
						AbilityUseResultType tryExecuteResult = Ability.TryExecute( this,
							Result );
						if ( tryExecuteResult == AbilityUseResultType.AbortSimulationImmediately )
							return true;
						if ( tryExecuteResult == AbilityUseResultType.DeferExecution )
							return false;
						if ( Result.ResultType == AbilityUseResultType.None )
						{
							if ( Game.Instance.IsDeveloperMode )
								ZenmevelDebugging.ProcessAssertionFailure( "QueuedAbilityUse.Execute: MultiplayerServer case: Ability.Execute (" + AbilityTypeData.Type + ") did not populate this.Result.ResultType!" );
							return true;
						}

						//this is handled in the MultiplayerJoinQuitManager under the join-game-complete logic, but there is a possibility that something might be queued
						//while a player is joining, so that's why it's also handled here
						if ( Result.ResultType == AbilityUseResultType.ExceptionOccurredDoNotEchoUnderAnyCircumstances )
							return true;

						ZenmevelSerializationBuffer outputBuffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
						try
						{
							SerializeTo( outputBuffer );

							for ( int i = 0; i < World.Instance.AllPlayerAccounts.Count; i++ )
							{
								PlayerAccount account = World.Instance.AllPlayerAccounts[i];
								if ( account.CurrentConnectionIndex < 0 )
									continue; //skip any offline players
								if ( account.PlayerPrimaryKeyID == Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID )
									continue; //skip ourselves
								account.ServerOnlySendMessageToThisAccount( NetworkMessageType.C_NotifyOfAbilityUse, outputBuffer );
							}
						}
						finally
						{
							ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
						}
					}
					break;
				// Two passes: the first executes locally for preprocess and client-only models;
				// the second sends to the server for every model except ProcessOnClientOnly.
				case ProcessMode.MultiplayerClient:
					// We are a multiplayer client

					// At this point the local client needs to serialize with this GameCommand to be sent to the server. 
					switch (multiplayerModel)
					{
						case AbilityMultiplayerModelType.PreprocessOnClientPlaybackOnServerAndRemoteClients:
						case AbilityMultiplayerModelType.ProcessOnClientOnly:
						case AbilityMultiplayerModelType.PreprocessOnClientOrServerPlaybackOnServerAndRemoteClients:
						{
								// Before we can serialize with it to the server lets call Execute and collect
								// the results so that the server can send them back to us along with all the other
								// clients.
								Result = AbilityUseResult.CreateNew();
								AbilityUseResultType tryExecuteResult = Ability.TryExecute( this, Result );
								if ( tryExecuteResult == AbilityUseResultType.AbortSimulationImmediately )
									return true;
								if ( tryExecuteResult == AbilityUseResultType.DeferExecution )
									return false;
								if ( Result.ResultType == AbilityUseResultType.None )
								{
									if ( Game.Instance.IsDeveloperMode )
										ZenmevelDebugging.ProcessAssertionFailure( "QueuedAbilityUse.Execute: MultiplayerClient process-on-client-first case: Ability.Execute (" + AbilityTypeData.Type + ") did not populate this.Result.ResultType!" );
									return true;
								}

								//this is handled in the MultiplayerJoinQuitManager under the join-game-complete logic, but there is a possibility that something might be queued
								//while a player is joining, so that's why it's also handled here
								if ( Result.ResultType == AbilityUseResultType.ExceptionOccurredDoNotEchoUnderAnyCircumstances )
									return true;

								// This break leaves only the inner switch, so preprocessed uses go
								// on to the send below with their Result.
								break;
						}
					}

					switch (multiplayerModel)
					{
						case AbilityMultiplayerModelType.PreprocessOnClientOrServerPlaybackOnServerAndRemoteClients:
						case AbilityMultiplayerModelType.MustBeRequestedByClientProcessOnServerPlaybackOnClients:
						case AbilityMultiplayerModelType.MayBeRequestedByClientOrServerProcessOnServerPlaybackOnClients:
						case AbilityMultiplayerModelType.PreprocessOnClientPlaybackOnServerAndRemoteClients:
						// Default sends anything not listed, NotSet included, to the server.
						default:
							{
								// Only server-processed uses sent by the local player wait for a
								// reply; preprocessed ones already hold a Result.
								ZenmevelSerializationBuffer outputBuffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
								try
								{
									// Serialize this to the server!
									SerializeTo( outputBuffer );

									//pre-process commands are sent even if the model says process-on-client-only, because the client needs to send it back in case the result is anything different from the pre-process (EG disallowed)
									if ( multiplayerModel != AbilityMultiplayerModelType.PreprocessOnClientPlaybackOnServerAndRemoteClients && multiplayerModel != AbilityMultiplayerModelType.PreprocessOnClientOrServerPlaybackOnServerAndRemoteClients )
										if ( SendingPlayerAccountID == Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID )
											IsWaitingOnResponseFromServer = true;
									NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.C_SendAbilityUse, outputBuffer.ToString() );
								}
								finally
								{
									ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
								}
						}
							break;
						case AbilityMultiplayerModelType.ProcessOnClientOnly:
							// This ends up getting the results immediately so don't need to set the waiting flag or 
							// send anything to the server.
							break;
					}

					break;
			}
			#endregion
		}

		// Reaching here counts as complete, so the queue does not retry the use.
		return true;
	}
	/// <summary>
	/// Only the Result holds anything to release; a use with no Result has nothing to clean.
	/// </summary>
	public void CleanupAfterUse()
	{
		if ( Result != null )
			Result.CleanupAfterUse();
	}
}
