/*
 * Collects every reason why this contract type cannot currently be offered or taken at a given map
 * node, as a list of result codes, instead of stopping at the first failure. The method first runs
 * general checks driven by this data's requirement flags. It then checks, for each selection-style
 * requirement, that at least one choice would be valid, and then switches on BaseType for
 * conditions tied to particular contracts. Last, it removes duplicate codes. Its own code writes
 * only to locals and to a shared static list, which it clears, refills and returns, so an empty
 * result means no reason was found.
 */
using System;
using System.Collections.Generic;

public partial class ContractTypeData
{
	/// <summary>
	/// Node is the map node where the contract would run, and its Owner supplies most of the
	/// race-side state. IsForAddingToContractsWindow adds two checks that matter only when the
	/// contract is being placed on the contracts window. Checks never return early, so a contract
	/// that fails several rules reports all of them in the order the checks run, less any repeats.
	/// </summary>
	public List<AbilityUseResultType> CheckForInvalidatingReasons(MetaMapNode Node, bool IsForAddingToContractsWindow)
	{
		// The list comes from a static field, so every call hands back the same object. Clearing
		// it here means a caller must finish with, or copy, the result before the next call,
		// because that call wipes and refills the list the caller is still holding.
		List<AbilityUseResultType> list = ContractTypeData.tempStatic_WhyThisIsInvalidList;
		list.Clear();
		// Ghost mode blocks every contract except when the game is in developer mode, where this
		// reason is skipped.
		if (World.Instance.GhostMode && !Game.Instance.IsDeveloperMode)
		{
			list.Add(AbilityUseResultType.CV_InGhostMode);
		}
		// A node whose owner race is None can only host contracts from the BlackMarket division.
		// Every other division gets this reason there.
		if (Node.Owner.Type == RaceType.None && this.Division != ContractDivision.BlackMarket)
		{
			list.Add(AbilityUseResultType.CV_IneligibleForBlackMarket);
		}
		// These two checks run only for contracts-window placement: contracts flagged never to
		// appear there, and a second contract of a type the node already has.
		if (IsForAddingToContractsWindow)
		{
			if (this.IsNeverOnContractsWindow)
			{
				list.Add(AbilityUseResultType.CV_NeverShownOnContractsWindow);
			}
			if (Node.GetHasContractOfType(this.Type))
			{
				list.Add(AbilityUseResultType.CV_AlreadyHaveContractOfThatType);
			}
		}
		// The bargaining-power cost is computed with no race, party, tech or number chosen (None
		// and -1). The result is compared against the world's current bargaining power, and a cost
		// greater than that power fails.
		if (this.GetBargainingPowerCost(Node, RaceType.None, RaceType.None, -1, AndorPartyType.None, TechType.None) > World.Instance.BargainingPower)
		{
			list.Add(AbilityUseResultType.CV_InsufficientBargainingPower);
		}
		// Whether the contract's category can be done depends on the world's Andor party state,
		// which GetCanAndorContractCategoryBeDone evaluates for this category.
		if (!World.Instance.GetCanAndorContractCategoryBeDone(this.Category))
		{
			list.Add(AbilityUseResultType.CV_WrongAndorPoliticalParty);
		}
		// The checks in this block read the owner's race state and run only when the node has a
		// real owner race.
		if (Node.Owner.Type != RaceType.None)
		{
			// Each category has its own influence threshold on the owner's state. The check fails
			// when that threshold is strictly greater than the owner's current influence.
			if (Node.Owner.State.GetInfluenceRequiredToDoContractsOf(this.Category) > Node.Owner.State.Influence)
			{
				list.Add(AbilityUseResultType.CV_InsufficientInfluence_Category);
			}
			// For RequiresNonAlly, being in no alliance or in a hostile alliance both pass. Only
			// membership in an alliance that is not hostile to the player fails.
			if (this.RequiresNonAlly && Node.Owner.State.CurrentAlliance != AllianceType.None && !Node.Owner.State.CurrentAlliance.GetData().IsHostileToPlayer)
			{
				list.Add(AbilityUseResultType.CV_RequiresNonAlly);
			}
			// RequiresAlly is the mirror image: the owner must be in some alliance, and that
			// alliance must not be hostile to the player.
			if (this.RequiresAlly && (Node.Owner.State.CurrentAlliance == AllianceType.None || Node.Owner.State.CurrentAlliance.GetData().IsHostileToPlayer))
			{
				list.Add(AbilityUseResultType.CV_RequiresAlly);
			}
			if (this.RequiresSpacefaring && Node.Owner.State.IsNotSpacefaring)
			{
				list.Add(AbilityUseResultType.CV_RequiresSpacefaring);
			}
			if (this.RequiresNonSpacefaring && Node.Owner.State.IsSpacefaring)
			{
				list.Add(AbilityUseResultType.CV_RequiresNonSpacefaring);
			}
		}
		// A RequiresMetaMapNodeType of None means any node type is allowed. Otherwise the node's
		// type data must match it exactly.
		if (this.RequiresMetaMapNodeType != MetaMapNodeType.None && this.RequiresMetaMapNodeType != Node.TypeData.Type)
		{
			list.Add(AbilityUseResultType.CV_RequiresAnotherMetaMapNodeType);
		}
		if (this.RequiresMajorDockableNode && !Node.TypeData.IsMajorDockableNode)
		{
			list.Add(AbilityUseResultType.CV_RequiresPlanet);
		}
		// The informant rule is enforced only on major dockable nodes. On other nodes it is
		// skipped, so no informant is needed there.
		if (this.RequiresLocalInformant && Node.TypeData.IsMajorDockableNode && !Node.HasPlayerInformant)
		{
			list.Add(AbilityUseResultType.CV_RequiresLocalInformant);
		}
		// A single flag blocks two owner races, and each one reports its own reason. The two ifs
		// test different owner types, so at most one of them can fire.
		if (this.BlockedByThoraxianHivemindsAndAndorUtopias && Node.Owner.Type == RaceType.Andor)
		{
			list.Add(AbilityUseResultType.CV_BlockedByAndorUtopia);
		}
		if (this.BlockedByThoraxianHivemindsAndAndorUtopias && Node.Owner.Type == RaceType.Thoraxian)
		{
			list.Add(AbilityUseResultType.CV_BlockedByThoraxianHivemind);
		}
		if (this.RequiresNonMajorDockableNode && Node.TypeData.IsMajorDockableNode)
		{
			list.Add(AbilityUseResultType.CV_RequiresOutpost);
		}
		if (this.RequiresPlayerOwned && !Node.IsPlayerOwned)
		{
			list.Add(AbilityUseResultType.CV_RequiresPlayerOwned);
		}
		if (this.RequiresNotPlayerOwned && Node.IsPlayerOwned)
		{
			list.Add(AbilityUseResultType.CV_RequiresNotPlayerOwned);
		}
		if (this.RequiresPresenceOfDefenseShips && Node.DefenseArmadas.Count <= 0)
		{
			list.Add(AbilityUseResultType.CV_RequiresDefenseShips);
		}
		if (this.RequiresLocalSpyProbes && Node.GetTotalLocalSpyProbes() <= 0)
		{
			list.Add(AbilityUseResultType.CV_RequiresSpyProbes);
		}
		// RequiresLocalSmugglers stands for two separate conditions: the owner must be piratical,
		// and the stockpile check below must also pass. Either one can fail by itself.
		if (this.RequiresLocalSmugglers && Node.Owner.IsNotPiratical)
		{
			list.Add(AbilityUseResultType.CV_RequriesPiraticalRace);
		}
		// Stockpile amounts are floats, and at least one whole unit is required. For example, a
		// stockpile of 0.5 smugglers still fails.
		if (this.RequiresLocalSmugglers && Node.Stockpile[StockpileItemType.Smugglers] < 1f)
		{
			list.Add(AbilityUseResultType.CV_RequiresSmugglers);
		}
		if (this.RequiresLocalOverwhelmingAttack && !Node.WasUnderOverwhelmingAttackOnLastCheck)
		{
			list.Add(AbilityUseResultType.CV_RequiresLocalOverwhelmingAttack);
		}
		if (this.RequiresAbsenceOfDefenseShips && Node.DefenseArmadas.Count > 0)
		{
			list.Add(AbilityUseResultType.CV_RequiresAbsencesOfDefenseShips);
		}
		// The voting-proxy check applies only when the cost is positive. For example, a cost of 3
		// against 2 proxies on the node adds the reason, while a cost of 0 skips the check
		// entirely.
		if (this.GetCostInVotingProxies(Node, RaceType.None, RaceType.None) > 0 && Node.PeltianVotingProxies < this.GetCostInVotingProxies(Node, RaceType.None, RaceType.None))
		{
			list.Add(AbilityUseResultType.CV_InsufficientVotingProxies);
		}
		// Leverage is held per category on the node. The positive cost is compared with the
		// leverage for this contract's own category only.
		if (this.GetCostInLeverage(Node, RaceType.None, RaceType.None) > 0 && Node.GetLeverageForCategory(this.Category) < this.GetCostInLeverage(Node, RaceType.None, RaceType.None))
		{
			list.Add(AbilityUseResultType.CV_InsufficientLeverage);
		}
		// An empty RequiresRace list means the owner can be any race. A non-empty list must
		// contain the owner's race type.
		if (this.RequiresRace.Count > 0 && !this.RequiresRace.Contains(Node.Owner.Type))
		{
			list.Add(AbilityUseResultType.CV_RequiresDifferentRace);
		}
		if (this.RequiresFederationNode && Node.Owner.State.CurrentAlliance != AllianceType.Federation)
		{
			list.Add(AbilityUseResultType.CV_RequiresFederationNode);
		}
		if (this.RequiresNonFederationNode && Node.Owner.State.CurrentAlliance == AllianceType.Federation)
		{
			list.Add(AbilityUseResultType.CV_RequiresNonFederationNode);
		}
		// When any moods are listed, a node with no hive queen fails along with a queen whose mood
		// is not in the list.
		if (this.RequiredMoods.Count > 0 && (Node.HiveQueen == null || !this.RequiredMoods.Contains(Node.HiveQueenMood)))
		{
			list.Add(AbilityUseResultType.CV_RequiresDifferentMood);
		}
		// A RequiresInfluence of -100 or lower switches this check off. For example, a value of 10
		// against owner influence 5 adds the reason, and influence 10 passes.
		if (this.RequiresInfluence > -100 && Node.Owner.State.Influence < this.RequiresInfluence)
		{
			list.Add(AbilityUseResultType.CV_InsufficientInfluence_General);
		}
		// A contract that consumes a ship type needs at least one ship of that type among the
		// player's other ships. The scan stops at the first match.
		if (this.ConsumesShipType != ShipType.None)
		{
			bool flag = false;
			for (int i = 0; i < World.Instance.OtherPlayerShips.Count; i++)
			{
				ShipType shipType = World.Instance.OtherPlayerShips[i];
				if (shipType == this.ConsumesShipType)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				list.Add(AbilityUseResultType.CV_RequiresSpecificShipType);
			}
		}
		// Having no current event and having an event of the wrong type both produce the same
		// reason.
		if (this.RequiresEventType != NodeEventType.None)
		{
			if (Node.CurrentEvent == null)
			{
				list.Add(AbilityUseResultType.CV_RequiresSpecificEvent);
			}
			else if (Node.CurrentEvent.Type != this.RequiresEventType)
			{
				list.Add(AbilityUseResultType.CV_RequiresSpecificEvent);
			}
		}
		// Outsourcing requirements produce two independent reasons. The player must own an
		// outsourceable outpost of the required type. The contract also fails if the need is
		// already being met elsewhere.
		if (this.RequiresOutsourcingType != MetaMapNodeType.None)
		{
			if (!World.Instance.GetDoesPlayerHaveOutsourceableOutpostOfType(this.RequiresOutsourcingType))
			{
				list.Add(AbilityUseResultType.CV_RequiresOutsourceablePlayerOutpost);
			}
			// The need counts as already met when some unowned node of the required type has a
			// current OutsourcingPreparation mission whose enemy race is this node's owner race.
			if (World.Instance.GetDoesAnyNodeMeet(delegate(MetaMapNode theNode)
			{
				if (theNode.TypeData.Type != this.RequiresOutsourcingType || theNode.Owner.Type != RaceType.None)
				{
					return false;
				}
				Mission mission = World.Instance.GetCurrentMissionOfTypeVsAtLoc(theNode.Location, MissionType.OutsourcingPreparation);
				return mission != null && mission.EnemyRace == Node.Owner.Type;
			}))
			{
				list.Add(AbilityUseResultType.CV_ThatOutsourcingNeedIsAlreadyBeingMet);
			}
		}
		// Each Requires...Selection flag means the player will pick an option later. The contract
		// fails here if not a single option would be valid for display at this node.
		// DoForRacesMeeting cannot stop early, so every race is visited and the flag is only set.
		if (this.RequiresFirstRaceSelection)
		{
			bool foundOne = false;
			World.Instance.DoForRacesMeeting(null, delegate(RaceState Race)
			{
				if (this.GetIsFirstRaceSelectionValidForDisplay(Node, Race.TypeData))
				{
					foundOne = true;
				}
			});
			if (!foundOne)
			{
				list.Add(AbilityUseResultType.CV_RequiresValidRaceSelection);
			}
		}
		// All planets are visited, and the flag turns true as soon as any one of them is a valid
		// planet choice for this node.
		if (this.RequiresPlanetSelection)
		{
			bool foundOne2 = false;
			World.Instance.DoForPlanets(delegate(MetaMapNode thisNode)
			{
				if (this.GetIsPlanetSelectionValidForDisplay(Node, thisNode))
				{
					foundOne2 = true;
				}
			});
			if (!foundOne2)
			{
				list.Add(AbilityUseResultType.CV_RequiresValidPlanetSelection);
			}
		}
		if (this.RequiresDiseaseSelection)
		{
			bool flag2 = false;
			// The enum loops in this run start at the named first member and stop before Length.
			// They break on the first valid entry, because one valid option is enough.
			for (DiseaseType diseaseType = DiseaseType.MaggotPox; diseaseType < DiseaseType.Length; diseaseType++)
			{
				if (this.GetIsDiseaseSelectionValidForDisplay(Node, diseaseType.GetData()))
				{
					flag2 = true;
					break;
				}
			}
			if (!flag2)
			{
				list.Add(AbilityUseResultType.CV_RequiresValidDiseaseSelection);
			}
		}
		if (this.RequiresEvidenceSelection)
		{
			bool flag3 = false;
			for (EvidenceType evidenceType = EvidenceType.EvidenceOfBetrayal; evidenceType < EvidenceType.Length; evidenceType++)
			{
				if (this.GetIsEvidenceSelectionValidForDisplay(Node, evidenceType.GetData()))
				{
					flag3 = true;
					break;
				}
			}
			if (!flag3)
			{
				list.Add(AbilityUseResultType.CV_RequiresValidEvidenceSelection);
			}
		}
		if (this.RequiresResourceSelection)
		{
			bool flag4 = false;
			for (PlanetRawResourceType planetRawResourceType = PlanetRawResourceType.Cesium; planetRawResourceType < PlanetRawResourceType.Length; planetRawResourceType++)
			{
				if (this.GetIsResourceSelectionValidForDisplay(Node, planetRawResourceType.GetData()))
				{
					flag4 = true;
					break;
				}
			}
			if (!flag4)
			{
				list.Add(AbilityUseResultType.CV_RequiresValidResourceSelection);
			}
		}
		if (this.RequiresTechSelection)
		{
			bool flag5 = false;
			for (TechType techType = TechType.SolettaArray; techType < TechType.Length; techType++)
			{
				if (this.GetIsTechSelectionValidForDisplay(Node, RaceType.None, techType.GetData()))
				{
					flag5 = true;
					break;
				}
			}
			if (!flag5)
			{
				list.Add(AbilityUseResultType.CV_RequiresValidTechSelection);
			}
		}
		if (this.RequiresNodeTypeSelection)
		{
			bool flag6 = false;
			for (MetaMapNodeType metaMapNodeType = MetaMapNodeType.HomeFleet; metaMapNodeType < MetaMapNodeType.Length; metaMapNodeType++)
			{
				if (this.GetIsNodeTypeSelectionValidForDisplay(Node, metaMapNodeType.GetData()))
				{
					flag6 = true;
					break;
				}
			}
			if (!flag6)
			{
				list.Add(AbilityUseResultType.CV_RequiresValidNodeTypeSelection);
			}
		}
		if (this.RequiresBuildingTypeSelection)
		{
			bool flag7 = false;
			for (NodeBuildingType nodeBuildingType = NodeBuildingType.SolarShield; nodeBuildingType < NodeBuildingType.Length; nodeBuildingType++)
			{
				if (this.GetIsBuildingTypeSelectionValidForDisplay(Node, nodeBuildingType.GetData()))
				{
					flag7 = true;
					break;
				}
			}
			if (!flag7)
			{
				list.Add(AbilityUseResultType.CV_RequiresValidBuildingSelection);
			}
		}
		if (this.RequiresBribeItemSelection)
		{
			bool flag8 = false;
			for (BribeType bribeType = BribeType.RoboticPersonalAssistant; bribeType < BribeType.Length; bribeType++)
			{
				if (this.GetIsBribeItemSelectionValidForDisplay(Node, bribeType.GetData()))
				{
					flag8 = true;
					break;
				}
			}
			if (!flag8)
			{
				list.Add(AbilityUseResultType.CV_RequiresValidBribeItemSelection);
			}
		}
		if (this.RequiresNumberSelection)
		{
			bool flag9 = false;
			// Candidate numbers go from the minimum to the maximum, both included, in steps of
			// NumberSelectionStep. For example, a minimum of 10, a maximum of 50 and a step of 10
			// try 10, 20, 30, 40 and 50.
			for (int num = this.NumberSelectionMinimum; num <= this.NumberSelectionMaximum; num += this.NumberSelectionStep)
			{
				if (this.GetIsNumberSelectionValidForDisplay(Node, num))
				{
					flag9 = true;
					break;
				}
			}
			if (!flag9)
			{
				list.Add(AbilityUseResultType.CV_RequiresValidNumberSelection);
			}
		}
		if (this.RequiresPilotTypeSelection)
		{
			bool flag10 = false;
			for (PilotType pilotType = PilotType.AcutianSpeed; pilotType < PilotType.Length; pilotType++)
			{
				if (this.GetIsPilotTypeSelectionValidForDisplay(Node, pilotType))
				{
					flag10 = true;
					break;
				}
			}
			if (!flag10)
			{
				list.Add(AbilityUseResultType.CV_RequiresValidPilotSelection);
			}
		}
		if (this.RequiresShipDesignSelection)
		{
			bool flag11 = false;
			// Only a player design whose ship type equals the owner's next military ship type to
			// research can count. Other designs are ignored even when they would be valid for
			// display.
			ShipType nextMilitaryShipTypeToResearch = Node.Owner.State.GetNextMilitaryShipTypeToResearch();
			for (ShipType shipType2 = ShipType.SpyProbe; shipType2 < ShipType.Length; shipType2++)
			{
				// PlayerDesigns is indexed by ship type and may hold null for types without a
				// design, so those are skipped before their type data is read.
				ShipDesign shipDesign = World.Instance.PlayerDesigns[shipType2];
				if (shipDesign != null && shipDesign.TypeData.Type == nextMilitaryShipTypeToResearch && this.GetIsShipDesignSelectionValidForDisplay(Node, shipDesign))
				{
					flag11 = true;
					break;
				}
			}
			if (!flag11)
			{
				list.Add(AbilityUseResultType.CV_RequiresValidShipDesignSelection);
			}
		}
		if (this.RequiresShipTypeSelection)
		{
			bool flag12 = false;
			for (ShipType shipType3 = ShipType.SpyProbe; shipType3 < ShipType.Length; shipType3++)
			{
				if (this.GetIsShipTypeSelectionValidForDisplay(Node, shipType3.GetData()))
				{
					flag12 = true;
					break;
				}
			}
			if (!flag12)
			{
				list.Add(AbilityUseResultType.CV_RequiresValidShipTypeSelection);
			}
		}
		// The checks below depend on BaseType. Cases that are stacked together share one set of
		// checks, and base types with no case add nothing here.
		switch (this.BaseType)
		{
		case ContractType.CaptureScienceOutpost:
		case ContractType.CaptureManufacturingOutpost:
			// Derelict nodes cannot be captured, and outposts whose type data marks them as not
			// capturable can only be destroyed. These two reasons are independent.
			if (Node.IsDerelict)
			{
				list.Add(AbilityUseResultType.CV_CannotCaptureDerelict);
			}
			if (!Node.TypeData.IsCapturableOutpost)
			{
				list.Add(AbilityUseResultType.CV_ThisTypeOfOutpostCanOnlyBeDestroyedNotCaptured);
			}
			break;
		case ContractType.DestroyMilitaryOutpost:
			// This is the opposite rule to the capture cases: an outpost type that can be captured
			// cannot be taken by a destroy contract.
			if (Node.TypeData.IsCapturableOutpost)
			{
				list.Add(AbilityUseResultType.CV_ThisTypeOfOutpostCanOnlyBeCapturedNotDestroyed);
			}
			break;
		case ContractType.GiftOutpost:
			if (Node.OutsourcedContract != null)
			{
				list.Add(AbilityUseResultType.CV_CannotGiftOutsourcedOutpost);
			}
			break;
		case ContractType.LaunchPlanetcrackerAtPlanet:
			// A planetcracker needs at least one uncolonized moon in the node's stockpile.
			if (Node.Stockpile[StockpileItemType.UncolonizedMoons] < 1f)
			{
				list.Add(AbilityUseResultType.CV_NoUncolonizedMoonsToStrapRocketsTo);
			}
			break;
		case ContractType.FindAndDestroyPirateBaseWithHelp:
		case ContractType.RaidPirateConvoyForLootWithHelp:
			// The other-races check runs only when at least one pirate base exists.
			// GetRandomPirateBaseRace is given the owner's race, and a result of None adds the
			// reason.
			if (World.Instance.PirateBases.Count <= 0)
			{
				list.Add(AbilityUseResultType.CV_NoPirateBasesLeft);
			}
			else if (World.Instance.GetRandomPirateBaseRace(Node.Owner.Type) == RaceType.None)
			{
				list.Add(AbilityUseResultType.CV_NoPirateBasesOfOtherRaces);
			}
			// This separate influence check applies only to nodes not owned by the player. It
			// fails on any negative owner influence.
			if (!Node.IsPlayerOwned && Node.Owner.State.Influence < 0)
			{
				list.Add(AbilityUseResultType.CV_InsufficientInfluence_0);
			}
			break;
		case ContractType.SearchNearbyAsteroidBeltForHydralTechnology:
			// Both belt searches need some spacefaring race that could become piratical, a
			// non-negative owner influence on nodes the player does not own, and a node location
			// inside the matching belt.
			if (World.Instance.GetRandomSpacefaringPotentialPiraticalRace(RaceType.None) == RaceType.None)
			{
				list.Add(AbilityUseResultType.CV_NoPotentialPirates);
			}
			if (!Node.IsPlayerOwned && Node.Owner.State.Influence < 0)
			{
				list.Add(AbilityUseResultType.CV_InsufficientInfluence_0);
			}
			if (!World.Instance.GetIsPointInAsteroidBelt(Node.Location))
			{
				list.Add(AbilityUseResultType.CV_RequiresAsteroidBelt);
			}
			break;
		case ContractType.SearchNearbyIceBeltForHydralTechnology:
			if (World.Instance.GetRandomSpacefaringPotentialPiraticalRace(RaceType.None) == RaceType.None)
			{
				list.Add(AbilityUseResultType.CV_NoPotentialPirates);
			}
			if (!Node.IsPlayerOwned && Node.Owner.State.Influence < 0)
			{
				list.Add(AbilityUseResultType.CV_InsufficientInfluence_0);
			}
			if (!World.Instance.GetIsPointInIceBelt(Node.Location))
			{
				list.Add(AbilityUseResultType.CV_RequiresIceBelt);
			}
			break;
		case ContractType.HelpDefendAgainstInvaderArmadas:
		case ContractType.HelpInvaderArmadasWithAttack:
			// Both defending against an attacking fleet and helping one require the node to have a
			// first attacking fleet, as found by GeFirstAttackingFleet(true).
			if (Node.GeFirstAttackingFleet(true) == null)
			{
				list.Add(AbilityUseResultType.CV_NoAttackingFleet);
			}
			break;
		case ContractType.AttackAFAOnFederationPlanet:
		case ContractType.AttackAFAOnNonFederationPlanet:
			// These contracts need a formed Federation and at least one whole unit of insurgents
			// in the node's stockpile.
			if (!World.Instance.HasFederationFormed)
			{
				list.Add(AbilityUseResultType.CV_FederationDoesNotExist);
			}
			if (Node.Stockpile[StockpileItemType.AntiFederationInsurgents] < 1f)
			{
				list.Add(AbilityUseResultType.CV_NoInsurgents);
			}
			break;
		case ContractType.Skylaxian_PacifyAFADemonstrators:
			if (!World.Instance.HasFederationFormed)
			{
				list.Add(AbilityUseResultType.CV_FederationDoesNotExist);
			}
			if (Node.Stockpile[StockpileItemType.AntiFederationDemonstrators] < 1f)
			{
				list.Add(AbilityUseResultType.CV_NoDemonstrators);
			}
			break;
		case ContractType.BuyInformant:
		{
			// BuyInformant defers to the node's misc-action check. Unknown is treated as meaning
			// no problem, and any other result code is added to the list unchanged.
			AbilityUseResultType canDoMiscAction = Node.GetCanDoMiscAction(AbilityType.BuyInformant, null);
			if (canDoMiscAction != AbilityUseResultType.Unknown)
			{
				list.Add(canDoMiscAction);
			}
			break;
		}
		case ContractType.HelpResearchVaccine:
			// The vaccine check is an else branch, so it runs only when the node has a disease.
			// The client already has the vaccine when its researched techs contain the disease's
			// PreventedBy tech.
			if (Node.CurrentDisease == DiseaseType.None)
			{
				list.Add(AbilityUseResultType.CV_NoDisease);
			}
			else if (Node.Owner.State.ResearchedTechs.Contains(Node.CurrentDisease.GetData().PreventedBy))
			{
				list.Add(AbilityUseResultType.CV_ClientAlreadyHasVaccine);
			}
			break;
		case ContractType.HireBioTerrorists:
			// The two checks here are independent, so the vaccine test runs whether or not a
			// disease is present.
			if (Node.CurrentDisease == DiseaseType.None)
			{
				list.Add(AbilityUseResultType.CV_NoDisease);
			}
			if (Node.Owner.State.ResearchedTechs.Contains(Node.CurrentDisease.GetData().PreventedBy))
			{
				list.Add(AbilityUseResultType.CV_ClientHasVaccine);
			}
			break;
		case ContractType.Skylaxian_VoteToJoinExistingFederation:
			if (Node.Owner.State.CurrentAlliance == AllianceType.Federation)
			{
				list.Add(AbilityUseResultType.CV_AlreadyInFederation);
			}
			if (!World.Instance.HasFederationFormed)
			{
				list.Add(AbilityUseResultType.CV_FederationDoesNotExist);
			}
			if (!Node.Owner.State.GetCanJoinFederation())
			{
				list.Add(AbilityUseResultType.CV_CannotJoinFederation);
			}
			break;
		case ContractType.Burlust_ConvinceToJoinStrongFederation:
			if (Node.Owner.State.CurrentAlliance == AllianceType.Federation)
			{
				list.Add(AbilityUseResultType.CV_AlreadyInFederation);
			}
			if (!World.Instance.HasFederationFormed)
			{
				list.Add(AbilityUseResultType.CV_FederationDoesNotExist);
			}
			// The reason is added only when both Acutians and Thoraxians fail the test. A race
			// fails when it is dead or outside the Federation, so one living Federation member of
			// the two is enough.
			if ((!RaceType.Acutian.GetData().State.GetIsStillAlive() || RaceType.Acutian.GetData().State.CurrentAlliance != AllianceType.Federation) && (!RaceType.Thoraxian.GetData().State.GetIsStillAlive() || RaceType.Thoraxian.GetData().State.CurrentAlliance != AllianceType.Federation))
			{
				list.Add(AbilityUseResultType.CV_RequiresEitherAcutianOrThoraxian);
			}
			if (!Node.Owner.State.GetCanJoinFederation())
			{
				list.Add(AbilityUseResultType.CV_CannotJoinFederation);
			}
			break;
		case ContractType.Burlust_PressureToJoinFederation:
		{
			if (Node.Owner.State.CurrentAlliance == AllianceType.Federation)
			{
				list.Add(AbilityUseResultType.CV_AlreadyInFederation);
			}
			int fedFleetSize = 0;
			int burFleetSize = 0;
			// Armada power is summed per side. A race in the Federation counts toward the
			// Federation total, even if it is the Burlust race, and the Burlusts count separately
			// only while they are outside it.
			World.Instance.DoForRacesMeeting(null, delegate(RaceState theRace)
			{
				if (theRace.CurrentAlliance == AllianceType.Federation)
				{
					fedFleetSize += theRace.GetTotalEffectiveArmadaPower();
				}
				else if (theRace.TypeData.Type == RaceType.Burlust)
				{
					burFleetSize += theRace.GetTotalEffectiveArmadaPower();
				}
			});
			// The Federation must hold more than 20 times the Burlust power. For example, Burlust
			// power 5 against Federation power 100 fails, since 100 is not above 100, while 101
			// passes. When both totals are 0, the check also fails.
			if (burFleetSize * 20 >= fedFleetSize)
			{
				list.Add(AbilityUseResultType.CV_BurlustsNotImpressedEnoughToJoinFederation);
			}
			break;
		}
		case ContractType.Skylaxian_AttackAnotherRace:
			// The owner's preferred attack action must have a positive choice weight for the
			// owner's own state. A weight of zero or less means the race will not carry it out.
			if (Node.Owner.State.GetPreferredAttackAction().GetData().GetChoiceWeight(Node.Owner.State) <= 0)
			{
				list.Add(AbilityUseResultType.CV_RaceUnableOrUnwillingToPerformAttackAction);
			}
			break;
		case ContractType.Skylaxian_DestroyPirateBase:
			if (World.Instance.PirateBases.Count <= 0)
			{
				list.Add(AbilityUseResultType.CV_NoPirateBasesLeft);
			}
			// Sending ships after pirates needs at least one armada flotilla and at least one
			// pirate base in the world.
			if (Node.Owner.State.GetTotalArmadaFlotillas() <= 0)
			{
				list.Add(AbilityUseResultType.CV_RaceHasNoArmadasToSendAfterPirates);
			}
			break;
		case ContractType.Skylaxian_ConvinceOtherRaceToJoinFederation:
			if (Node.Owner.State.CurrentAlliance != AllianceType.Federation)
			{
				list.Add(AbilityUseResultType.CV_RaceIsNotInFederation);
			}
			break;
		case ContractType.Skylaxian_AccelerateWarshipMobilization:
			// A positive month count means the doubled construction rate is still running, so it
			// cannot be stacked.
			if (Node.HasDoubledShipConstructionRateForXMonths > 0)
			{
				list.Add(AbilityUseResultType.CV_WarshipMobilizationIsAlreadyAccelerated);
			}
			break;
		case ContractType.Skylaxian_PrioritizeTheEnvironment:
			// All four trend contracts share the same pattern. A trend stopper blocks any trend,
			// and the contract also fails if its own RCI bar is already trending positive. A
			// negative trend on that bar does not block it.
			if (Node.GetHasTrendStopper())
			{
				list.Add(AbilityUseResultType.CV_PlanetCannotHaveTrendsRightNow);
			}
			if (Node.TrendingRCIValue == RCIBarType.Environmental && Node.TrendingPositive)
			{
				list.Add(AbilityUseResultType.CV_PlanetAlreadyHasThatTrend);
			}
			break;
		case ContractType.Skylaxian_Industrialize:
			if (Node.GetHasTrendStopper())
			{
				list.Add(AbilityUseResultType.CV_PlanetCannotHaveTrendsRightNow);
			}
			if (Node.TrendingRCIValue == RCIBarType.Economic && Node.TrendingPositive)
			{
				list.Add(AbilityUseResultType.CV_PlanetAlreadyHasThatTrend);
			}
			break;
		case ContractType.Skylaxian_InvestInMedicine:
			if (Node.GetHasTrendStopper())
			{
				list.Add(AbilityUseResultType.CV_PlanetCannotHaveTrendsRightNow);
			}
			if (Node.TrendingRCIValue == RCIBarType.Medical && Node.TrendingPositive)
			{
				list.Add(AbilityUseResultType.CV_PlanetAlreadyHasThatTrend);
			}
			break;
		case ContractType.Skylaxian_CrackDownOnCrime:
			if (Node.GetHasTrendStopper())
			{
				list.Add(AbilityUseResultType.CV_PlanetCannotHaveTrendsRightNow);
			}
			if (Node.TrendingRCIValue == RCIBarType.PublicOrder && Node.TrendingPositive)
			{
				list.Add(AbilityUseResultType.CV_PlanetAlreadyHasThatTrend);
			}
			break;
		case ContractType.HireSaboteurs:
		{
			bool flag13 = false;
			for (NodeBuildingType nodeBuildingType2 = NodeBuildingType.SolarShield; nodeBuildingType2 < NodeBuildingType.Length; nodeBuildingType2++)
			{
				// Sabotage needs at least one building of any type at the node, which means a
				// count above zero.
				if (Node.Buildings[nodeBuildingType2] > 0)
				{
					flag13 = true;
					break;
				}
			}
			if (!flag13)
			{
				list.Add(AbilityUseResultType.CV_NoBuildingsToSabotage);
			}
			break;
		}
		case ContractType.RepairOutpost:
			if (!Node.IsDerelict)
			{
				list.Add(AbilityUseResultType.CV_OutpostDoesNotNeedRepairs);
			}
			break;
		case ContractType.HireSaboteursAgainstMoonColony:
		{
			bool flag14 = false;
			for (PlanetRawResourceType planetRawResourceType2 = PlanetRawResourceType.Cesium; planetRawResourceType2 < PlanetRawResourceType.Length; planetRawResourceType2++)
			{
				if (Node.ColonizedMoonsForResources[planetRawResourceType2] > 0)
				{
					flag14 = true;
					break;
				}
			}
			if (!flag14)
			{
				list.Add(AbilityUseResultType.CV_NoColonizedMoonsToSabotage);
			}
			break;
		}
		case ContractType.Skylaxian_ColonizeMoon:
			if (Node.Stockpile[StockpileItemType.UncolonizedMoons] < 1f)
			{
				list.Add(AbilityUseResultType.CV_NoMoonsToColonize);
			}
			break;
		case ContractType.MineUncolonizedMoon:
			if (Node.Stockpile[StockpileItemType.UncolonizedMoons] < 1f)
			{
				list.Add(AbilityUseResultType.CV_NoMoonsToMine);
			}
			break;
		case ContractType.HarvestSpaceJunk:
			// The node needs a space junk buildup of at least 200 before a harvest is possible.
			if (Node.SpaceJunkBuildup < 200)
			{
				list.Add(AbilityUseResultType.CV_InsufficientSpaceJunk);
			}
			break;
		case ContractType.Skylaxian_BrokerTradeRoute:
		{
			bool foundAnyPotentialTradeRoutes = false;
			// DoForPlanets visits every planet and cannot stop early, so the flag ends true if any
			// planet qualifies.
			World.Instance.DoForPlanets(delegate(MetaMapNode otherNode)
			{
				// A planet counts as a possible partner when a route with it may be formed.
				if (Node.GetMayFormTradeRouteWith(otherNode))
				{
					foundAnyPotentialTradeRoutes = true;
				}
			});
			if (!foundAnyPotentialTradeRoutes)
			{
				list.Add(AbilityUseResultType.CV_NoPossibleTradeRoutes);
			}
			break;
		}
		case ContractType.Skylaxian_BreakOffTradeRoute:
		{
			bool foundAnyPotentialTradeRoutes2 = false;
			// Breaking off a route needs a route to some planet that exists and carries contract
			// traders.
			World.Instance.DoForPlanets(delegate(MetaMapNode otherNode)
			{
				if (World.Instance.GetDoesRouteExistBetweenNodes(Node, otherNode) && World.Instance.GetAreContractTradersOn(Node, otherNode))
				{
					foundAnyPotentialTradeRoutes2 = true;
				}
			});
			if (!foundAnyPotentialTradeRoutes2)
			{
				list.Add(AbilityUseResultType.CV_NoExistingTradeRoutes);
			}
			break;
		}
		case ContractType.Skylaxian_ImposeTariffAgainstPlanet:
		{
			bool foundAnyPotentialTradeRoutes3 = false;
			World.Instance.DoForPlanets(delegate(MetaMapNode otherNode)
			{
				// An imposable tariff needs an existing route with contract traders, no tariff on
				// it yet, and an attitude of 0 or more from the other planet's owner toward this
				// node's owner.
				if (World.Instance.GetDoesRouteExistBetweenNodes(Node, otherNode) && World.Instance.GetAreContractTradersOn(Node, otherNode) && otherNode.Owner.State.GetAttitude(Node.Owner.Type) >= 0 && !World.Instance.GetDoesTradeRouteHaveTariffsBetweenNodes(Node, otherNode))
				{
					foundAnyPotentialTradeRoutes3 = true;
				}
			});
			if (!foundAnyPotentialTradeRoutes3)
			{
				list.Add(AbilityUseResultType.CV_NoExistingUntariffedTradeRoutes);
			}
			break;
		}
		case ContractType.Skylaxian_EliminateTariffAgainstPlanet:
		{
			bool foundAnyPotentialTradeRoutes4 = false;
			World.Instance.DoForPlanets(delegate(MetaMapNode otherNode)
			{
				// Removing a tariff needs an existing route with contract traders that already
				// carries a tariff.
				if (World.Instance.GetDoesRouteExistBetweenNodes(Node, otherNode) && World.Instance.GetAreContractTradersOn(Node, otherNode) && World.Instance.GetDoesTradeRouteHaveTariffsBetweenNodes(Node, otherNode))
				{
					foundAnyPotentialTradeRoutes4 = true;
				}
			});
			if (!foundAnyPotentialTradeRoutes4)
			{
				list.Add(AbilityUseResultType.CV_NoExistingTariffedTradeRoutes);
			}
			break;
		}
		case ContractType.Skylaxian_CreateFederationWithOtherRace:
			if (World.Instance.HasFederationFormed)
			{
				list.Add(AbilityUseResultType.CV_FederationAlreadyExists);
			}
			if (!Node.Owner.State.GetCanJoinFederation())
			{
				list.Add(AbilityUseResultType.CV_CannotJoinFederation);
			}
			break;
		case ContractType.Burlust_CreateStrongFederation:
			if (World.Instance.HasFederationFormed)
			{
				list.Add(AbilityUseResultType.CV_FederationAlreadyExists);
			}
			if (!Node.Owner.State.GetCanJoinFederation())
			{
				list.Add(AbilityUseResultType.CV_CannotJoinFederation);
			}
			// One partner is enough. Either Acutians or Thoraxians must be alive with mutual
			// attitudes of at least 90 toward the owner. The reason is added only when both fail.
			// For example, a living Acutian race at 95 toward the owner, with the owner at 92
			// toward them, passes on its own.
			if ((!RaceType.Acutian.GetData().State.GetIsStillAlive() || RaceType.Acutian.GetData().State.GetAttitude(Node.Owner.Type) < 90 || Node.Owner.State.GetAttitude(RaceType.Acutian) < 90) && (!RaceType.Thoraxian.GetData().State.GetIsStillAlive() || RaceType.Thoraxian.GetData().State.GetAttitude(Node.Owner.Type) < 90 || Node.Owner.State.GetAttitude(RaceType.Thoraxian) < 90))
			{
				list.Add(AbilityUseResultType.CV_RequiresBothAcutianAndThoraxian);
			}
			break;
		case ContractType.Peltian_CreateFederationForSafety:
			if (World.Instance.HasFederationFormed)
			{
				list.Add(AbilityUseResultType.CV_FederationAlreadyExists);
			}
			if (!Node.Owner.State.GetCanJoinFederation())
			{
				list.Add(AbilityUseResultType.CV_CannotJoinFederation);
			}
			// This uses the same one-partner rule with Andor and Skylaxian: the reason appears
			// only when neither race is alive with mutual attitudes of at least 90.
			if ((!RaceType.Andor.GetData().State.GetIsStillAlive() || RaceType.Andor.GetData().State.GetAttitude(Node.Owner.Type) < 90 || Node.Owner.State.GetAttitude(RaceType.Andor) < 90) && (!RaceType.Skylaxian.GetData().State.GetIsStillAlive() || RaceType.Skylaxian.GetData().State.GetAttitude(Node.Owner.Type) < 90 || Node.Owner.State.GetAttitude(RaceType.Skylaxian) < 90))
			{
				list.Add(AbilityUseResultType.CV_RequiresBothAndorAndSkylaxian);
			}
			break;
		case ContractType.Skylaxian_InvestInInfrastructure:
			// Two independent reasons apply: nothing left that GetRandomBuildableBuilding(true)
			// can pick, and an extra construction project that still has months remaining.
			if (Node.GetRandomBuildableBuilding(true) == NodeBuildingType.None)
			{
				list.Add(AbilityUseResultType.CV_NoBuildingsLeftToBuild);
			}
			if (Node.ExtraConstructionProjectMonthsRemaining > 0f)
			{
				list.Add(AbilityUseResultType.CV_SpecialBuildingProjectAlreadyUnderway);
			}
			break;
		case ContractType.RaidTraderConvoy:
		{
			bool flag15 = false;
			for (PlanetRawResourceType planetRawResourceType3 = PlanetRawResourceType.Cesium; planetRawResourceType3 < PlanetRawResourceType.Length; planetRawResourceType3++)
			{
				// A convoy raid needs at least 100 stored units of some raw resource at the node.
				// Smaller amounts spread across several resources do not add up.
				if (Node.GetRawResourceStores(planetRawResourceType3) >= 100)
				{
					flag15 = true;
					break;
				}
			}
			if (!flag15)
			{
				list.Add(AbilityUseResultType.CV_NoRawResourcesToSteal);
			}
			break;
		}
		case ContractType.Evuck_BuyBlackmailAgainstBurlusts:
			// The owner's attitude toward the Burlusts must be negative. The contract also fails
			// when both races share the same alliance, but two races that are both outside any
			// alliance do not count as sharing one.
			if (Node.Owner.State.GetAttitude(RaceType.Burlust) >= 0)
			{
				list.Add(AbilityUseResultType.CV_EvucksDontHateBurlustsEnoughToSellBlackmail);
			}
			if (Node.Owner.State.CurrentAlliance != AllianceType.None && Node.Owner.State.CurrentAlliance == RaceType.Burlust.GetData().State.CurrentAlliance)
			{
				list.Add(AbilityUseResultType.CV_EvucksInAllianceWithBurlustsAndCannotSellBlackmail);
			}
			break;
		case ContractType.Burlust_BuyGossip:
		case ContractType.Burlust_HireBurlustSpies:
			if (Node.Owner.State.CurrentAlliance == AllianceType.Federation)
			{
				list.Add(AbilityUseResultType.CV_CannotBuyGossipFromBurlustsInFederation);
			}
			break;
		case ContractType.GiftRawResources:
		{
			bool flag16 = false;
			for (PlanetRawResourceType planetRawResourceType4 = PlanetRawResourceType.Cesium; planetRawResourceType4 < PlanetRawResourceType.Length; planetRawResourceType4++)
			{
				// Gifting needs the player's own cargo to hold a positive amount of at least one
				// raw resource. The node's stores play no part here.
				if (World.Instance.PlayerResourceCargo[planetRawResourceType4] > 0)
				{
					flag16 = true;
					break;
				}
			}
			if (!flag16)
			{
				list.Add(AbilityUseResultType.CV_YouHaveNoRawResourcesToGift);
			}
			break;
		}
		case ContractType.RaidPlanetForTechnology:
		{
			bool flag17 = false;
			// At least one tech the owner has researched must be stealable by the player, as
			// judged by the owner's state.
			for (int i = 0; i < Node.Owner.State.ResearchedTechs.Count; i++)
			{
				if (Node.Owner.State.GetCanPlayerSteal(Node.Owner.State.ResearchedTechs[i]))
				{
					flag17 = true;
					break;
				}
			}
			if (!flag17)
			{
				list.Add(AbilityUseResultType.CV_NoTechToSteal);
			}
			break;
		}
		case ContractType.GiftPlanetaryTechnology:
		{
			bool flag18 = false;
			// This runs the other way from the raid: at least one of the player's techs must be
			// one the owner can accept as a gift.
			for (int j = 0; j < World.Instance.PlayerTechs.Count; j++)
			{
				if (Node.Owner.State.GetCanPlayerGift(World.Instance.PlayerTechs[j]))
				{
					flag18 = true;
					break;
				}
			}
			if (!flag18)
			{
				list.Add(AbilityUseResultType.CV_YouHaveNoTechToGift);
			}
			break;
		}
		case ContractType.AssassinateHiveQueen:
			if (Node.HiveQueen == null)
			{
				list.Add(AbilityUseResultType.CV_NoHiveQueenToAssassinate);
			}
			break;
		case ContractType.AssassinateBoarineRegent:
			if (Node.BoarineRegent == null)
			{
				list.Add(AbilityUseResultType.CV_NoBoarineRegentToAssassinate);
			}
			break;
		case ContractType.Thoraxian_PrioritizeProductionOfWorkers:
			if (Node.BirthRateDoubledForXMonths > 0)
			{
				list.Add(AbilityUseResultType.CV_BirthRateAlreadyIncreased);
			}
			break;
		case ContractType.Thoraxian_RecallRaidShips:
		{
			// Recalling raiders fails if raid suppression is still counting down, and it also
			// fails if none of the owner's armadas is raiding right now. All armadas are visited.
			if (Node.Owner.State.SuppressRaidBehaviorForXMonths > 0)
			{
				list.Add(AbilityUseResultType.CV_RaidBehaviorAlreadySuppressed);
			}
			bool foundRaider = false;
			Node.Owner.State.DoForArmadas(delegate(Armada theArmada)
			{
				if (theArmada.GetIsRaiding())
				{
					foundRaider = true;
				}
			});
			if (!foundRaider)
			{
				list.Add(AbilityUseResultType.CV_NoRaidingShips);
			}
			break;
		}
		case ContractType.BoostOutpostAndBuildingConstruction:
			// Either a normal or an extra construction project is enough to boost. The reason
			// appears only when both are None.
			if (Node.NormalConstructionProjectType == NodeBuildingType.None && Node.ExtraConstructionProjectType == NodeBuildingType.None)
			{
				list.Add(AbilityUseResultType.CV_NoOngoingGeneralConstructionProject);
			}
			break;
		case ContractType.SubvertRelationsBetweenRaces:
		{
			// A regent set to SolarUnity refuses subversion. Separately, at least two races in the
			// world must be eligible, because one race cannot be turned against itself.
			if (Node.BoarineRegent != null && Node.BoarineRegent.BoarinePriority == BoarineRegentPriority.SolarUnity)
			{
				list.Add(AbilityUseResultType.CV_BoarinesWillNotSubvertRelationsWhenSolarUnity);
			}
			int eligibleFound = 0;
			World.Instance.DoForRacesMeeting(null, delegate(RaceState theRace)
			{
				if (theRace.GetIsEligibleForBoarineSubvertRelations())
				{
					eligibleFound++;
				}
			});
			if (eligibleFound < 2)
			{
				list.Add(AbilityUseResultType.CV_NotEnoughRacesEligibleForSubversion);
			}
			break;
		}
		case ContractType.EncourageRelationsBetweenRaces:
		{
			// Encouragement mirrors subversion: a Defense-priority regent refuses it, and fewer
			// than two eligible races also fails.
			if (Node.BoarineRegent != null && Node.BoarineRegent.BoarinePriority == BoarineRegentPriority.Defense)
			{
				list.Add(AbilityUseResultType.CV_BoarinesWillNotEncourageRelationsWhenDefensive);
			}
			int eligibleFound2 = 0;
			World.Instance.DoForRacesMeeting(null, delegate(RaceState theRace)
			{
				if (theRace.GetIsEligibleForBoarineEncourageRelations())
				{
					eligibleFound2++;
				}
			});
			if (eligibleFound2 < 2)
			{
				list.Add(AbilityUseResultType.CV_NotEnoughRacesEligibleForEncouragement);
			}
			break;
		}
		case ContractType.Acutian_PacifyAFADemonstrators:
			if (Node.Owner.State.CurrentAlliance != AllianceType.Federation)
			{
				list.Add(AbilityUseResultType.CV_NotInFederation);
			}
			break;
		case ContractType.HelpAcutianWarEffort:
			if (Helper_GetValidTargetForHelpAcutianWarEffort() == null)
			{
				list.Add(AbilityUseResultType.CV_NoValidTargetsToAttackToHelpAcutianWarEffort);
			}
			break;
		case ContractType.PacifyPirateBase:
			if (!Node.Owner.State.GetCanDoPacifyPirateBase())
			{
				list.Add(AbilityUseResultType.CV_CannotPacifyPirates);
			}
			break;
		case ContractType.Andor_DestroyAPirateBase:
			if (World.Instance.PirateBases.Count <= 0)
			{
				list.Add(AbilityUseResultType.CV_NoPirateBasesLeft);
			}
			// Unlike the Skylaxian version, this needs at least two armada flotillas as well as a
			// remaining pirate base.
			if (Node.Owner.State.GetTotalArmadaFlotillas() < 2)
			{
				list.Add(AbilityUseResultType.CV_NotEnoughShipsToAttackPirateBase);
			}
			break;
		case ContractType.Burlust_PutInAWordWithYourBossFirstNonPrime:
		case ContractType.Burlust_PutInAWordWithYourBossSecondNonPrime:
			// The else branch runs only when a warlord exists for this category. Leverage of zero
			// or less on that warlord adds the same leverage reason the general check can add, and
			// the pass below merges the two.
			if (Node.BurlustWarlords.Count <= 0 || Node.GetWarlordForCategory(this.Category) == null)
			{
				list.Add(AbilityUseResultType.CV_NoBurlustWarlordsPresent);
			}
			else if (Node.GetWarlordForCategory(this.Category).Leverage <= 0)
			{
				list.Add(AbilityUseResultType.CV_InsufficientLeverage);
			}
			break;
		case ContractType.PacifyDistantAFADemonstrators:
			if (!World.Instance.HasFederationFormed)
			{
				list.Add(AbilityUseResultType.CV_FederationDoesNotExist);
			}
			break;
		case ContractType.BuyRepairs:
			if (World.Instance.HomeFleet.LostHullHealth <= 0)
			{
				list.Add(AbilityUseResultType.CV_NoDamageToRepair);
			}
			break;
		}
		// Removes repeated codes and keeps the first occurrence in its original order. The l--
		// stops the inner loop from skipping the element that shifts into the removed slot. For
		// example, [A, B, A, C, B] becomes [A, B, C, B] at k=0 and [A, B, C] at k=1.
		for (int k = 0; k < list.Count; k++)
		{
			for (int l = k + 1; l < list.Count; l++)
			{
				if (list[k] == list[l])
				{
					list.RemoveAt(l--);
				}
			}
		}
		return list;
	}
}
