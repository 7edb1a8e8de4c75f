/*
 * Runs one queued ability use in one of two modes set on its AbilityUseResult. A generating
 * process computes the outcome and writes it into the result, while a playback process replays the
 * use and must reach the outcome the generator recorded. TryExecute prepares the result, calls
 * TryExecuteInner, then records or compares the returned type. The private helpers work on the
 * shared World and Game singletons, and type data comes from AbilityTypeData.Lookup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class Ability
{
	/// <summary>
	/// Other accounts are always done. For the local account, the first call clears queued
	/// cross-chunk effects, queues a new one and returns false. Calls while the cross-chunk exit is
	/// running also return false, and calls after that return true. Example: first call false,
	/// calls during the exit false, next call true.
	/// </summary>
	private static bool HasFadedOut(QueuedAbilityUse QueuedAbilityUse, PlayerAccount Account, bool ForceUseMainMenuBackground, bool MakeEntityInvincible, AbilityUseResult Result)
	{
		if (Account != Game.Instance.LocalPlayerAccount)
			return true;
		
		if (Game.Instance.IsCrossChunkEffectExit)
		{
			QueuedAbilityUse.hasTriggeredFadeOut = true; // just no need to waste cycles...
			return false;
		}
		else if (QueuedAbilityUse.hasTriggeredFadeOut == false)
		{
			QueuedAbilityUse.hasTriggeredFadeOut = true;
			if (Game.Instance.QueuedCrossChunkEffects.Count > 0)
				Game.Instance.QueuedCrossChunkEffects.Clear();
			Game.Instance.AddQueuedCrossChunkEffect(new CrossChunkEffect(true));
			return false;
		}
		return true;
	}

	public static AbilityUseResultType TryExecute(QueuedAbilityUse QueuedAbilityUse, AbilityUseResult Result)
	{
		// Generating starts from Unknown so nothing from an earlier run survives. In playback the
		// generator's type must already be present, so Unknown there is a hard error.
		if (Result.IsBeingGeneratedByThisProcess)
		{
			Result.ResultType = AbilityUseResultType.Unknown; //start with a reset
		}
		else
		{
			if (Result.ResultType == AbilityUseResultType.Unknown)
				throw new Exception("Ability.TryExecute:" + QueuedAbilityUse.AbilityTypeData.Type + ": IsActuallySimulatingThisAsChunkOwner is false but Result.ResultType has not been populated!");
		}

		AbilityUseResultType Type = TryExecuteInner(QueuedAbilityUse, Result);

		// An abort is passed up without writing or comparing the result; the end-of-combat helper
		// returns it after tearing down the game.
		if (Type == AbilityUseResultType.AbortSimulationImmediately)
		{
			return AbilityUseResultType.AbortSimulationImmediately;
		}

		if (Result.IsBeingGeneratedByThisProcess)
		{
			Result.ResultType = Type;
		}
		else
		{
			if (Result.ResultType != Type)
			{
				// On an allowed mismatch, execution falls through and returns the generator's
				// recorded type, not the one computed here. If Success was recorded and the local
				// type is in the list, Success is still returned.
				bool isIgnorableMismatchType = QueuedAbilityUse.AbilityTypeData.ResultTypesThatDoNotRepresentBugsIfPlaybackReturnsThemInsteadOfWhatGenerationReturned.Contains(Type);//If the client was a victim of a crash-to-desktop, it might have a bunch of ability results that it didn't think were meaningful before, but would actually have had a result in a live setting...ignore those mismatches where it makes sense.
				if (!isIgnorableMismatchType)
				{
					// Only developer mode raises the assertion; every mode returns the do-not-echo
					// type.
					if (Game.Instance.IsDeveloperMode)
						ZenmevelDebugging.ProcessAssertionFailure("Ability.TryExecute:" + QueuedAbilityUse.AbilityTypeData.Type + ": client's result type '" + Type + "' does not match owner's result type '" + Result.ResultType + "'");
					return AbilityUseResultType.ExceptionOccurredDoNotEchoUnderAnyCircumstances;
				}
			}
		}

		return Result.ResultType;
	}

	private static AbilityUseResultType TryExecuteInner(QueuedAbilityUse QueuedAbilityUse, AbilityUseResult Result)
	{
		AbilityTypeData Type = Ability.GetTypeData(QueuedAbilityUse.AbilityTypeData.Type);

		PlayerAccount Account = World.Instance.GetPlayerAccountByPrimaryID(QueuedAbilityUse.SendingPlayerAccountID);

		try
		{
		}
		catch(Exception e) 
		{
			// Intentional exceptions propagate. Any other exception is reported with its message
			// and stack trace and becomes the do-not-echo result.
			if (e is IntentionallyCausedException)
				throw; //this was intentional; move on.

			ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
			buffer.Add("   ");
			buffer.Add(e.Message);
			buffer.Add("\n\n");
			buffer.Add(e.StackTrace);
			ZenmevelDebugging.ProcessAssertionFailure(buffer.ToString());
			return AbilityUseResultType.ExceptionOccurredDoNotEchoUnderAnyCircumstances;
		}

		// The generator records the related account's connection: a multiplayer client reads the
		// account's flag, and other process modes record true. Playback copies the recorded value
		// onto the account instead of reading its own.
		if (Result.IsBeingGeneratedByThisProcess)
		{
			if (Game.Instance.ProcessMode == ProcessMode.MultiplayerClient)
				Result.CurrentIsConnectedForRelatedPlayerAccount = Account.DoNotReferenceOnClient_IsConnected;
			else
				Result.CurrentIsConnectedForRelatedPlayerAccount = true; //Server-side processes are always connected
		}
		else
		{
			Account.ServerSaysThisPlayerAccountIsActiveNonSim = Result.CurrentIsConnectedForRelatedPlayerAccount;
		}
		return AbilityUseResultType.Success;
	}

	/// <summary>
	/// RemoveAt(i--) steps back so the node shifted into the freed slot is still checked. With A,
	/// PirateBase, B, removal at 1 sets i to 0, the loop raises it to 1, and B is examined.
	/// </summary>
	private static void DoAbandonContract()
	{
		for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
		{
			MetaMapNode Loc = World.Instance.AllMetaMapNodes[i];
			switch (Loc.TypeData.Type)
			{
				case MetaMapNodeType.PirateBaseFleet:
				case MetaMapNodeType.PirateSalvageFleet:
					World.Instance.AllMetaMapNodes.RemoveAt(i--);
					break;
			}
		}

		World.Instance.ClearMustFightNodeAndContract(false);
		World.Instance.ClearAllStandardCombatContracts();
	}

	/// <summary>
	/// Returns AbortSimulationImmediately when the run ended, Unknown otherwise. With
	/// IsFromBeforeBattleActuallyStarted, only losses are applied and the combat is cleared.
	/// Contract completion, practice records, fast-forward months and game-over handling are
	/// skipped.
	/// </summary>
	private static AbilityUseResultType Helper_DoEndOfCombatLogic(Ship playerShip, Contract relatedContract, bool IsFromBeforeBattleActuallyStarted)
	{

		ContractConclusionType Question = World.Instance.CurrentCombat.GetCombatConclusion();
		if (playerShip != null) //if we're in practice mode, this might not exist
		{
			World.Instance.HomeFleet.LostHullHealth = playerShip.HullStrengthLost;
			for (int i = 0; i < playerShip.Systems.Count; i++)
			{
				World.Instance.HomeFleet.SetLostAmmoForAbility(playerShip.Systems[i].TypeData.Type, playerShip.Systems[i].SpentAmmunition);
			}
		}

		World.Instance.DoForNodesMeeting(null, delegate(MetaMapNode node)
		{
			for (int a = 0; a < node.DefenseArmadas.Count; a++)
			{
				Armada armada = node.DefenseArmadas[a];
				// Death logic runs only when this loss took the armada from above zero flotillas
				// to none, and its owner has no side or a side not friendly to the player. The
				// VictoryDestroysAllParentNodeArmadas wipe sits in this block, so only armadas
				// that lost flagships are wiped.
				if (armada.LostInThisCombat_Flagships > 0)
				{
					int OriginalFlotillaCount = armada.FlotillaCount;
					armada.LoseFlotillaFlagships(armada.LostInThisCombat_Flagships);
					armada.LostInThisCombat_Flagships = 0;
					if (armada.FlotillaCount <= 0
						&& OriginalFlotillaCount > 0
						)
					{
						CombatSide cs = World.Instance.CurrentCombat.GetSideForRace( node.Owner.Type );
						if (cs == null || World.Instance.CurrentCombat.GetPlayerSide().GetIsFriendlyTowards(cs) == false )
							armada.DoArmadaDeathBleatLogic(armada.ParentNode, World.Instance.GetHomeFleet());
					}
					if (World.Instance.CurrentCombat.Scenario.GetData().VictoryDestroysAllParentNodeArmadas
						&& node == World.Instance.CurrentCombat.RelatedContract.ParentNode)
					{
						armada.LoseFlotillas( armada.FlotillaCount );
					}
				}
				if (armada.LostInThisCombat_Power > 0)
				{
					// The loss is floored and the rest discarded when the counter is zeroed: 3.7
					// removes 3.
					armada.LosePower(UnityEngine.Mathf.FloorToInt(armada.LostInThisCombat_Power));
					armada.LostInThisCombat_Power = 0;
				}
			}
		});
		if ( !IsFromBeforeBattleActuallyStarted )
		{
			relatedContract.DoCompletionLogic(Question, World.Instance.CurrentCombat.IsPlayerWithdrawing
			                && World.Instance.CurrentCombat.SecondsLeftUntilWithdrawSuccessful <= 0 /*we only do the enemy retreating behaviors if we actually escaped*/, false, ConsequenceType.None );
		}

		// Both flags are captured before CurrentCombat is cleared, since the death check reads it.
		bool IsPlayerDead = World.Instance.CurrentCombat.PlayerShip == null || World.Instance.CurrentCombat.PlayerShip.GetHasBeenDestroyed();
		bool IsWithdrawing = ScenarioCondition.GetIsFulfilled(ScenarioConditionType.PlayerWithdrew) ;

		World.Instance.CurrentCombat = null;
		World.Instance.ClearAllLocalCombatUIData(false );
		World.Instance.SimulationSpeedRequestedByPlayer = 1f;

		if ( !IsFromBeforeBattleActuallyStarted )
		{
			if ( World.Instance.IsCombatPractice )
			{
				if ( Question == ContractConclusionType.Won )
				{
					// Each identifier is stored at most once per outcome, and the profile is saved
					// only when one is added. Conclusions other than Won or Lost record nothing.
					if ( !Game.Instance.CurrentLocalPlayerProfile.UniqueCombatPracticeGameIdentifiersWon.Contains( World.Instance.UniqueGameIdentifier ) )
					{
						Game.Instance.CurrentLocalPlayerProfile.UniqueCombatPracticeGameIdentifiersWon.Add( World.Instance.UniqueGameIdentifier );
						Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
					}
				}
				else if ( Question == ContractConclusionType.Lost )
				{
					if ( !Game.Instance.CurrentLocalPlayerProfile.UniqueCombatPracticeGameIdentifiersLost.Contains( World.Instance.UniqueGameIdentifier ) )
					{
						Game.Instance.CurrentLocalPlayerProfile.UniqueCombatPracticeGameIdentifiersLost.Add( World.Instance.UniqueGameIdentifier );
						Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
					}
				}
			}
			World.Instance.RemainingMonthsToSuperFastForwardAfterContract += relatedContract.TypeData.NumberOfMonthsToSuperFastForwardAfterContractComplete;

			if ( IsWithdrawing )
			{
				switch ( relatedContract.TypeData.Type )
				{
					case ContractType.DefendYourselfFromAFAFleet:
					case ContractType.DefendYourselfFromAssassinFleet:
					case ContractType.ActualFight_AttackAFA:
						relatedContract.ParentNode.SwitchFleetTypeTo( MetaMapNodeType.SkirmisherFleet );
						break;
				}

				// The home fleet moves to the black market only when both nodes exist. The extra
				// months are added and shown in the popup either way.
				if ( relatedContract.TypeData.NumberOfExtraMonthsToSuperFastForwardAfterIfWithdrawFromContract > 0 )
				{
					MetaMapNode metaMapNode = World.Instance.GetHomeFleet();
					MetaMapNode metaMapNode2 = World.Instance.GetBlackMarket();
					if ( metaMapNode != null && metaMapNode2 != null )
					{
						metaMapNode.Location = metaMapNode2.Location;
						metaMapNode.SetDestination( null );
						metaMapNode.SetMetaMapBounds();
					}
					World.Instance.RemainingMonthsToSuperFastForwardAfterContract += relatedContract.TypeData.NumberOfExtraMonthsToSuperFastForwardAfterIfWithdrawFromContract;
					Popup.Instance.Show( Language.Current.GetValue("WithdrewFromForcedCombat_Header"), string.Format( Language.Current.GetValue("WithdrewFromForcedCombat_Body"), relatedContract.TypeData.NumberOfExtraMonthsToSuperFastForwardAfterIfWithdrawFromContract ) );
				}
			}

			if ( relatedContract.ParentNode.Contracts.Contains( relatedContract ) )
				relatedContract.ParentNode.Contracts.Remove( relatedContract );
			if ( World.Instance.PlayerMustFight_Contract == relatedContract )
				World.Instance.PlayerMustFight_Contract = null;

			World.Instance.CleanUpShipLists( true );

			// A dead flagship or any practice combat ends the run. Narrative pages for a real-game
			// loss are collected before the game is cleared and are queued only after the run
			// status is reset.
			if ( IsPlayerDead || World.Instance.IsCombatPractice )
			{
				bool AlreadyWasPractice = World.Instance.IsCombatPractice;
				World.Instance.ConclusionType = CampaignConclusionType.Lost; //to wire it up right
				List<NarrativePage> OutEvents = null;
				if ( IsPlayerDead && !World.Instance.IsCombatPractice )
				{
					if ( !Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Contains( World.Instance.UniqueGameIdentifier ) )
					{
						Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Add( World.Instance.UniqueGameIdentifier );
						Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
					}

					OutEvents = NotificationTypeData.Hook_GameLostViaFlagshipDeath();
				}

				Game.Instance.ClearAllTraceOfExistingGame();
				Game.Instance.CancelAllQueuedAbilityUses();
				Game.Instance.SetRunStatus( RunStatus.GameStart );

				if ( OutEvents != null )
				{
					for ( int i = 0; i < OutEvents.Count; i++ )
					{
						World.Instance.QueueNarrativePage( OutEvents[i] );
					}
				}

				return AbilityUseResultType.AbortSimulationImmediately;
			}
		}
		return AbilityUseResultType.Unknown;
	}

	/// <summary>
	/// NotApplicable is reported as an assertion but still returned.
	/// </summary>
	public static AbilityMultiplayerModelType GetMultiplayerModelType( AbilityType AbilityType )
	{
		AbilityMultiplayerModelType Model = Ability.GetTypeData(AbilityType).MultiplayerModelType;
		if ( Model == AbilityMultiplayerModelType.NotApplicable )
			ZenmevelDebugging.ProcessAssertionFailure( "GetMultiplayerModelType() found a NotApplicable ability: " + AbilityType + "; this is not supported." );
		return Model;
	}
	
	/// <summary>
	/// Requires AbilityTypeData.Initialize to have run; until then every Lookup entry is null.
	/// </summary>
	public static AbilityTypeData GetTypeData( AbilityType AbilityType )
	{
		AbilityTypeData Data = AbilityType.GetData();
		return Data;
	}
}
