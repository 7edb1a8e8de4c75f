/*
 * Carries the outcome of one ability use from the process that generates it to the processes that
 * play it back. CreateNew gives a writable generating instance. DeserializeFrom rebuilds a
 * read-only playback instance from the fields SerializeTo wrote, in the same order: result type,
 * tile ID count and IDs, related tile ID, connection flag and pre-serialized string. When the game
 * demands it, every guarded accessor throws outside ability deserialization or processing. Setters
 * also throw on a playback instance unless it is being deserialized.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class AbilityUseResult
{
	private AbilityUseResultType resultType;
	private List<int> GeneratedTileIDs;
	/// <summary>
	/// Read cursor for GetGeneratedTileID. It is not serialized, so every new or deserialized
	/// instance replays IDs from the first.
	/// </summary>
	private int notSerialized_index_GetGeneratedRandomInt;
	private int relatedTileID;
	private bool currentIsConnectedForRelatedPlayerAccount;
	private string preSerializedData = string.Empty;
	/// <summary>
	/// True from CreateNew and false from DeserializeFrom; fixed for the instance's lifetime.
	/// </summary>
	private readonly bool isBeingGeneratedByThisProcess;
	private bool isInTheMiddleOfBeingDeserialized;
	private AbilityUseResult( bool isBeingGeneratedByThisProcess )
	{
		this.isBeingGeneratedByThisProcess = isBeingGeneratedByThisProcess;
	}
	public AbilityUseResultType ResultType
	{
		get
		{
			// The check passes when the game does not require it, or when some ability
			// deserialization or processing is in progress.
			if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing && Game.Instance.IsInAbilityDeserializationOrProcessing == null ) throw new Exception( "Error: AbilityUseResult.ResultType_get called when not in ability processing" );
			return resultType;
		}
		set
		{
			if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing && Game.Instance.IsInAbilityDeserializationOrProcessing == null ) throw new Exception( "Error: AbilityUseResult.ResultType_set called when not in ability processing" );
			// Outside DeserializeFrom a playback instance cannot be changed; only the generating
			// instance may set fields.
			if ( !IsBeingGeneratedByThisProcess && !isInTheMiddleOfBeingDeserialized ) throw new Exception( "Error: AbilityUseResult.ResultType_set called when !this.IsBeingGeneratedByThisProcess" );
			resultType = value;
		}
	}
	public void AddGeneratedTileID( int RandomInt )
	{
		if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing && Game.Instance.IsInAbilityDeserializationOrProcessing == null ) throw new Exception( "Error: AbilityUseResult.AddGeneratedRandomInt called when not in ability processing" );
		if ( !IsBeingGeneratedByThisProcess && !isInTheMiddleOfBeingDeserialized ) throw new Exception( "Error: AbilityUseResult.AddGeneratedRandomInt called when !this.IsBeingGeneratedByThisProcess" );
		// The list is created when the first ID is added.
		if ( GeneratedTileIDs == null ) GeneratedTileIDs = new List<int>();
		GeneratedTileIDs.Add( RandomInt );
	}
	/// <summary>
	/// Returns the next ID in insertion order and advances; when none remain it returns 0 without
	/// advancing. With IDs 7 and 9, calls return 7, 9, 0, 0. Unlike the setters, it works on
	/// playback instances.
	/// </summary>
	public int GetGeneratedTileID()
	{
		if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing && Game.Instance.IsInAbilityDeserializationOrProcessing == null ) throw new Exception( "Error: AbilityUseResult.UnspecifiedMember called when not in ability processing" );
		if ( GeneratedTileIDs == null || GeneratedTileIDs.Count <= notSerialized_index_GetGeneratedRandomInt ) return 0;
		int toReturn = GeneratedTileIDs[notSerialized_index_GetGeneratedRandomInt];
		notSerialized_index_GetGeneratedRandomInt++;
		return toReturn;
	}
	public int RelatedTileID
	{
		get
		{
			if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing && Game.Instance.IsInAbilityDeserializationOrProcessing == null ) throw new Exception( "Error: AbilityUseResult.relatedTileID_get called when not in ability processing" );
			return relatedTileID;
		}
		set
		{
			if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing && Game.Instance.IsInAbilityDeserializationOrProcessing == null ) throw new Exception( "Error: AbilityUseResult.relatedTileID_set called when not in ability processing" );
			if ( !IsBeingGeneratedByThisProcess && !isInTheMiddleOfBeingDeserialized ) throw new Exception( "Error: AbilityUseResult.relatedTileID_set called when !this.IsBeingGeneratedByThisProcess" );
			relatedTileID = value;
		}
	}
	public bool CurrentIsConnectedForRelatedPlayerAccount
	{
		get
		{
			if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing && Game.Instance.IsInAbilityDeserializationOrProcessing == null ) throw new Exception( "Error: AbilityUseResult.currentIsConnectedForRelatedPlayerAccount_get called when not in ability processing" );
			return currentIsConnectedForRelatedPlayerAccount;
		}
		set
		{
			if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing && Game.Instance.IsInAbilityDeserializationOrProcessing == null ) throw new Exception( "Error: AbilityUseResult.currentIsConnectedForRelatedPlayerAccount_set called when not in ability processing" );
			if ( !IsBeingGeneratedByThisProcess && !isInTheMiddleOfBeingDeserialized ) throw new Exception( "Error: AbilityUseResult.currentIsConnectedForRelatedPlayerAccount_set called when !this.IsBeingGeneratedByThisProcess" );
			currentIsConnectedForRelatedPlayerAccount = value;
		}
	}
	public string PreSerializedData
	{
		get
		{
			if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing && Game.Instance.IsInAbilityDeserializationOrProcessing == null ) throw new Exception( "Error: AbilityUseResult.preSerializedData_get called when not in ability processing" );
			return preSerializedData;
		}
		set
		{
			if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing && Game.Instance.IsInAbilityDeserializationOrProcessing == null ) throw new Exception( "Error: AbilityUseResult.preSerializedData_set called when not in ability processing" );
			if ( !IsBeingGeneratedByThisProcess && !isInTheMiddleOfBeingDeserialized ) throw new Exception( "Error: AbilityUseResult.preSerializedData_set called when !this.IsBeingGeneratedByThisProcess" );
			preSerializedData = value;
		}
	}
	public bool IsBeingGeneratedByThisProcess
	{
		get { return isBeingGeneratedByThisProcess; }
	}
	public static AbilityUseResult CreateNew()
	{
		return new AbilityUseResult(true);
	}
	/// <summary>
	/// Reads through the guarded getters, so it must run inside ability processing when the game
	/// demands it. A null list is written as count 0, and a count of 0 reads back as a null list.
	/// </summary>
	public void SerializeTo( ZenmevelSerializationBuffer OutputBuffer )
	{
		OutputBuffer.AddItem( (int)this.ResultType );
		if ( GeneratedTileIDs == null )
			OutputBuffer.AddItem( 0 );
		else
		{
			OutputBuffer.AddItem( GeneratedTileIDs.Count );
			for ( int i = 0; i < GeneratedTileIDs.Count; i++ )
			{
				OutputBuffer.AddItem( GeneratedTileIDs[i] );
			}
		}
		OutputBuffer.AddItem( this.RelatedTileID );
		OutputBuffer.AddItem( this.CurrentIsConnectedForRelatedPlayerAccount );
		OutputBuffer.AddItem( this.PreSerializedData );
	}
	public static AbilityUseResult DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer )
	{
		AbilityUseResult Result = new AbilityUseResult(false);
		// The flag opens the setters for this playback instance while fields are read. It is
		// cleared at the end so the result becomes read-only.
		Result.isInTheMiddleOfBeingDeserialized = true;
		Result.ResultType = (AbilityUseResultType)InputBuffer.ReadInt32();
		int Count = InputBuffer.ReadInt32();
		for ( int i = 0; i < Count; i++ )
		{
			Result.AddGeneratedTileID( InputBuffer.ReadInt32() );
		}
		Result.RelatedTileID = InputBuffer.ReadInt32();
		Result.CurrentIsConnectedForRelatedPlayerAccount = InputBuffer.ReadBool();
		Result.PreSerializedData = InputBuffer.ReadString();
		Result.isInTheMiddleOfBeingDeserialized = false;

		return Result;
	}
	public void CleanupAfterUse()
	{
	}
}
