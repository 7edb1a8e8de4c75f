/*
 * Holds one description record per ability type: its multiplayer model, host flags, optional icons
 * and text, and the result types a playback mismatch may ignore. Initialize builds a record for
 * each integer below 25 into the static Lookup table once, and GetData indexes that table. The
 * constructor picks the multiplayer model by switch. It reports an assertion for any type it
 * cannot place or any model that conflicts with MustBeProcessedByAllClients.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public static class AbilityTypeExtensionMethods
{
	public static AbilityTypeData GetData( this AbilityType Type )
	{
		// Valid indices are 0 to 24; entries are null until Initialize runs.
		return AbilityTypeData.Lookup[(int)Type];
	}
}
public class AbilityTypeData  {
	public AbilityType Type;
	public GameImage Icon_Selected;
	public GameImage Icon_Unselected;
	public GameImage Icon_Disabled;
	public string Name;
	public string Description;

	private AbilityMultiplayerModelType multiplayerModelType;
	public AbilityMultiplayerModelType MultiplayerModelType
	{
		get { return multiplayerModelType; }
		// Assigning while a model other than NotSet is already held, or assigning NotSet, reports
		// an assertion; if the report returns, the value is stored anyway.
		set
		{
			if ( multiplayerModelType != AbilityMultiplayerModelType.NotSet )
				ZenmevelDebugging.ProcessAssertionFailure( "AbilityTypeData.MultiplayerModelType_set called while multiplayerModelType != AbilityMultiplayerModelType.NotSet!");
			if ( value == AbilityMultiplayerModelType.NotSet )
				ZenmevelDebugging.ProcessAssertionFailure( "AbilityTypeData.MultiplayerModelType_set called with value == AbilityMultiplayerModelType.NotSet!");
			multiplayerModelType = value;
		}
	}
	public bool MustBeProcessedByAllClients;//for the host
	public bool ShouldNotBeSentToRemoteClients;//for the host
	public List<AbilityUseResultType> ResultTypesThatDoNotRepresentBugsIfPlaybackReturnsThemInsteadOfWhatGenerationReturned = new List<AbilityUseResultType>();//If the client was a victim of a crash-to-desktop, it might have a bunch of ability results that it didn't think were meaningful before, but would actually have had a result in a live setting...ignore those mismatches where it makes sense.

	public static AbilityTypeData[] Lookup = new AbilityTypeData[ 25 ];
	private static bool HasInitialized = false;
	/// <summary>
	/// Repeated calls do nothing. The flag is set before the loop, so records are built only on the
	/// first call.
	/// </summary>
	public static void Initialize()
	{
		if (HasInitialized)
			return;
		HasInitialized = true;
		for (AbilityType Type = AbilityType.None; (int)Type < 25; Type++)
		{
			AbilityTypeData ThisData = new AbilityTypeData( Type );
			Lookup[(int)Type] = ThisData;
		}
	}
	public static void PostInitializeAll()
	{
	}

	private AbilityTypeData( AbilityType Type )
	{
		this.Type = Type;
		bool HasIcons = false;
		string AbilityNameAsString = Type.ToString();
		// Names ending in _Deprecated are accepted by the default branch with NotApplicable
		// instead of failing.
		bool UseSharedMultiplayerModelForDeprecatedCommands = Type.ToString().EndsWith("_Deprecated");
		switch ( this.Type )
		{
				//UI stuff only; we don't actually use this at all
			case AbilityType.None:
			case AbilityType.Length:
				MultiplayerModelType = AbilityMultiplayerModelType.NotApplicable;
				break;
				
				//Non ship-owner-specific stuff. These things will happen no matter what - the 'client' is free to initiate them. But...the commands themselves will only have been authorized by the host.
			case AbilityType.ChangeSimulationSpeed:
			case AbilityType.StartContract:
			case AbilityType.EndCombat:
			case AbilityType.SetHomeFleetDestination:
			case AbilityType.BuyInformant:
			case AbilityType.AbandonContract:
			case AbilityType.Bribe:
			case AbilityType.RepopulateContracts:
			case AbilityType.SetCombatShipDestination:
			case AbilityType.SetCombatShipTarget:
			case AbilityType.StartWithdraw:
			case AbilityType.StartCombatAfterLookingAround:
			case AbilityType.ClearSpecialAbilities:
			case AbilityType.AddSpecialAbility:
			case AbilityType.UseDirectUseSystem:
			case AbilityType.AuthorizeWeaponToFire:
			case AbilityType.DeployDrone:
			case AbilityType.BuyRepairs:
			case AbilityType.SwitchPlayerDirectedWeapon:
				MultiplayerModelType = AbilityMultiplayerModelType.MayBeRequestedByClientOrServerProcessOnServerPlaybackOnClients;
				break;
			case AbilityType.ProcessDisconnectionOfPlayer:
			case AbilityType.RenamePlayer:
				MultiplayerModelType = AbilityMultiplayerModelType.MustBeRequestedByServerProcessOnServerPlaybackOnClients;
				break;
			case AbilityType.PlayExitCrossChunkEffectFromMainMenu: 
				MultiplayerModelType = AbilityMultiplayerModelType.ProcessOnClientOnly;
				break;
			case AbilityType.QuitGame:
			case AbilityType.QuitGameAndExitToOS:
				MultiplayerModelType = AbilityMultiplayerModelType.ProcessOnClientOnly;
				break;

			// An unlisted, non-deprecated type reports an assertion and returns early, skipping
			// the checks below and leaving the model unset.
			default:
				if ( UseSharedMultiplayerModelForDeprecatedCommands )
				{
					MultiplayerModelType = AbilityMultiplayerModelType.NotApplicable;
				}
				else
				{
					ZenmevelDebugging.ProcessAssertionFailure( "AbilityTypeData::ctor: no switch case defined for AbilityType '" + this.Type.ToString() + "'!" );
					return;
				}
				break;
		}
		// Catches a case branch that did not assign a model.
		if (multiplayerModelType == AbilityMultiplayerModelType.NotSet)
		{
			ZenmevelDebugging.ProcessAssertionFailure( "AbilityTypeData::ctor:MultiplayerModelType not set for AbilityType." + this.Type.ToString() );
			return;
		}
		// A type flagged MustBeProcessedByAllClients must use one of the three models that process
		// on the server and play back on clients; any other model reports an assertion.
		if ( MustBeProcessedByAllClients )
		{
			switch ( multiplayerModelType )
			{
				case AbilityMultiplayerModelType.MustBeRequestedByServerProcessOnServerPlaybackOnClients:
				case AbilityMultiplayerModelType.MayBeRequestedByClientOrServerProcessOnServerPlaybackOnClients:
				case AbilityMultiplayerModelType.MustBeRequestedByClientProcessOnServerPlaybackOnClients:
					//fine
					break;
				default:
					ZenmevelDebugging.ProcessAssertionFailure( "AbilityTypeData::ctor: " + this.Type.ToString() + " has MustBeProcessedByAllClients but multiplayer model is not (prefix)ProcessOnServerEchoToClients." );
					break;
			}
		}
		if ( HasIcons )
		{
			string BaseFileName = "EntitySystems/" + AbilityNameAsString;
			Icon_Selected = Game.Instance.LoadImage( BaseFileName, 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
			Icon_Unselected = Game.Instance.LoadImage( BaseFileName + "_Unselected", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
			Icon_Disabled = Game.Instance.LoadImage( BaseFileName + "_Disabled", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
			Name = Language.Current.GetValue( "AbilityType_" + Type.ToString() + "_Name" );
			Description = Language.Current.GetValue( "AbilityType_" + Type.ToString() + "_Desc" );
		}
	}
}
