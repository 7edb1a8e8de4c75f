/*
 * Decides, for one contract, which candidate choices (buildings, techs, outpost types, resources,
 * planets, races, ship types, designs, diseases, evidence, bribe items, numbers, parties) appear
 * in a selection list, which may actually be executed, and what the contract costs in leverage.
 * Each check switches on the contract's BaseType or Type; any contract type without a case accepts
 * every candidate. The display checks return a bool. The execution checks fill and return one
 * shared list of AbilityUseResultType reasons, where an empty list means the choice is valid.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class ContractTypeData
{
	/// <summary>
	/// Building checks apply only to PropertyDevelopment; for every other contract type the
	/// returned list is empty.
	/// </summary>
	public List<AbilityUseResultType> GetIsBuildingTypeSelectionValidForExecution(MetaMapNode ParentNode, NodeBuildingTypeData Item)
	{
		// The same list field is reused by all three execution checks and cleared on entry, so a
		// later call wipes the reasons from an earlier one; callers must read or copy the result
		// before calling another of these methods.
		List<AbilityUseResultType> result = tempStatic_GetIsSelectionValidForExecution;
		result.Clear();

		switch (BaseType)
		{
			case ContractType.PropertyDevelopment:
				// Compares the planet's stock of the required resource with the player's
				// paid-construction count. For example, a stock of 40 against a requirement of 50
				// adds the insufficient-resource reason, while a stock of exactly 50 passes.
				if (ParentNode.ResourceStores[Item.ResourceTypeRequiredForPaidConstruction] < Item.ResourceCountRequiredForPaidConstruction_Player)
				{
					result.Add(AbilityUseResultType.CV_InsufficientPlanetResourceForThatChoice);
				}

				break;
		}

		return result;
	}

	public List<AbilityUseResultType> GetIsTechSelectionValidForExecution(MetaMapNode ParentNode, TechTypeData Item)
	{
		List<AbilityUseResultType> result = tempStatic_GetIsSelectionValidForExecution;
		result.Clear();

		switch (BaseType)
		{
			// Raiding only checks the player's prerequisites for the tech. Whether the planet's
			// owner actually has the tech is checked by the display filter below.
			case ContractType.RaidPlanetForTechnology:
				if (Item.GetDoesPlayerHavePrerequisites() == false)
				{
					result.Add(AbilityUseResultType.CV_TechMissingPrerequisite_Player);
				}

				break;

			case ContractType.ResearchTechnology:
				// Adds every reason the owner's race state reports for direct research of this
				// tech, so several reasons can come back at once.
				result.AddRange(Item.CheckForInvalidatingReasonsForDirectResearchBy(ParentNode.Owner.State, false, false, true, false));

				break;
		}

		return result;
	}

	public bool GetIsTechSelectionValidForDisplay(MetaMapNode ParentNode, RaceType RelatedFirstRace, TechTypeData Item)
	{
		// The planet owner's state is the "first" race for the share, raid and gift cases below.
		RaceState firstState = ParentNode.Owner.State;

		switch (BaseType)
		{
			case ContractType.Skylaxian_ShareTechWithOtherRace:
				// With no related race chosen yet, sharing accepts every tech; the gift check runs
				// only once a second race is known.
				if (RelatedFirstRace != RaceType.None)
				{
					RaceState secondState = RelatedFirstRace.GetData().State;

					if (firstState.GetCanGiftTech(Item.Type, secondState) == false)
					{
						return false;
					}
				}

				break;

			case ContractType.RaidPlanetForTechnology:
				// A raid target tech must already be researched by the planet's owner and not yet
				// held by the player. Both conditions are needed to hide it.
				if (firstState.ResearchedTechs.Contains(Item.Type) == false)
				{
					return false;
				}

				if (World.Instance.PlayerTechs.Contains(Item.Type) == true)
				{
					return false;
				}

				break;

			case ContractType.GiftPlanetaryTechnology:
				if (firstState.GetCanPlayerGift(Item.Type) == false)
				{
					return false;
				}

				break;

			case ContractType.ResearchSpecificTechnology:
				if (ParentNode.Owner.State.ResearchedTechs.Contains(Item.Type) == true)
				{
					return false;
				}

				// For a specific research contract, any reported reason at all hides the tech, and
				// this call passes a different flag set from the ResearchTechnology case.
				if (Item.CheckForInvalidatingReasonsForDirectResearchBy(ParentNode.Owner.State, false, true, false, false).Count > 0)
				{
					return false;
				}

				break;

			case ContractType.ResearchTechnology:
				if (World.Instance.PlayerTechs.Contains(Item.Type) == true)
				{
					return false;
				}

				// Here only the reasons that CheckForBlockingReasons flags hide the tech. The
				// execution check returns the full list, so a tech can be listed yet still report
				// reasons when executed.
				if (CheckForBlockingReasons(Item.CheckForInvalidatingReasonsForDirectResearchBy(ParentNode.Owner.State, false, false, true, false)))
				{
					return false;
				}

				break;
		}

		return true;
	}

	public List<AbilityUseResultType> GetIsNodeTypeSelectionValidForExecution(MetaMapNode ParentNode, MetaMapNodeTypeData Item)
	{
		List<AbilityUseResultType> result = tempStatic_GetIsSelectionValidForExecution;
		result.Clear();

		switch (BaseType)
		{
			// Both reasons can be added in one call. A planet short on resources whose race is
			// also at its outpost cap returns two entries.
			case ContractType.SpaceOutpostDevelopment:
				if (ParentNode.ResourceStores[Item.ResourceTypeRequiredForPaidConstruction] < Item.ResourceCountRequiredForPaidConstruction_Player)
				{
					result.Add(AbilityUseResultType.CV_InsufficientPlanetResourceForThatChoice);
				}

				// The cap test uses >=. For example, 3 current outposts against a maximum of 3
				// already adds the max-outposts reason.
				if (ParentNode.Owner.State.GetCurrentNumberOfOutpostType(Item.Type) >= ParentNode.Owner.State.GetMaxNumberOfOutpostType(Item.Type))
				{
					result.Add(AbilityUseResultType.CV_RaceIsAlreadyAtMaxOutposts);
				}

				break;
		}

		return result;
	}

	public bool GetIsNodeTypeSelectionValidForDisplay(MetaMapNode ParentNode, MetaMapNodeTypeData Item)
	{
		switch (BaseType)
		{
			case ContractType.SpaceOutpostDevelopment:
				// For outpost development, only these three outpost node types are listed. Every
				// other node type is hidden, while other contracts accept all node types.
				switch (Item.Type)
				{
					case MetaMapNodeType.MilitaryOutpost:
					case MetaMapNodeType.ScienceOutpost:
					case MetaMapNodeType.ManufacturingOutpost:
						break;
					default:
						return false;
				}

				break;
		}

		return true;
	}

	public bool GetIsResourceSelectionValidForDisplay(MetaMapNode ParentNode, PlanetRawResourceTypeData Item)
	{
		switch (BaseType)
		{
			case ContractType.HireSaboteursAgainstMoonColony:
				// Saboteurs need at least one colonized moon producing this resource on the
				// planet; zero or negative counts hide it.
				if (ParentNode.ColonizedMoonsForResources[Item.Type] <= 0)
				{
					return false;
				}

				break;

			case ContractType.RaidTraderConvoy:
				// A convoy raid needs at least 100 units stored. For example, 99 hides the
				// resource and 100 shows it.
				if (ParentNode.ResourceStores[Item.Type] < 100)
				{
					return false;
				}

				break;

			case ContractType.GiftRawResources:
				// Gifting needs any positive amount in the player's cargo, whereas selling below
				// needs at least 100 units.
				if (World.Instance.PlayerResourceCargo[Item.Type] <= 0)
				{
					return false;
				}

				break;

			case ContractType.SellRawResources:
				if (World.Instance.PlayerResourceCargo[Item.Type] < 100)
				{
					return false;
				}

				break;

			case ContractType.MineUncolonizedMoon:
				// Mining is offered only for resources this planet generates at 200 or more per
				// month.
				if (ParentNode.ResourceGenerationPerMonth[Item.Type] < 200)
				{
					return false;
				}

				break;
		}

		return true;
	}

	public bool GetIsPlanetSelectionValidForDisplay(MetaMapNode ParentNode, MetaMapNode planet)
	{
		switch (BaseType)
		{
			case ContractType.Skylaxian_BrokerTradeRoute:
				if (ParentNode.GetMayFormTradeRouteWith(planet) == false)
				{
					return false;
				}

				break;

			case ContractType.Skylaxian_BreakOffTradeRoute:
				if (ParentNode.GetMayBreakTradeRouteWith(planet) == false)
				{
					return false;
				}

				break;

			case ContractType.Skylaxian_EliminateTariffAgainstPlanet:
				if (ParentNode.GetMayLiftTariffAgainst(planet) == false)
				{
					return false;
				}

				break;

			case ContractType.Skylaxian_ImposeTariffAgainstPlanet:
				if (ParentNode.GetMayAddTariffAgainst(planet) == false)
				{
					return false;
				}

				break;

			case ContractType.DumpToxicWasteOnPlanet:
			case ContractType.UndermineRivalEconomy:
				// The planet must belong to another race, and that race must not share a real
				// alliance with the owner. Two races whose alliance is None are not treated as
				// allied.
				if (planet.Owner == ParentNode.Owner)
				{
					return false;
				}

				if (planet.Owner.State.CurrentAlliance != AllianceType.None && planet.Owner.State.CurrentAlliance == ParentNode.Owner.State.CurrentAlliance)
				{
					return false;
				}

				break;

			case ContractType.LaunchPlanetcrackerAtPlanet:
				if (planet.Owner == ParentNode.Owner)
				{
					return false;
				}

				if (planet.Owner.State.CurrentAlliance != AllianceType.None && planet.Owner.State.CurrentAlliance == ParentNode.Owner.State.CurrentAlliance)
				{
					return false;
				}

				break;

			case ContractType.BoostTradeFleetsBetweenPlanets:
				bool anyFound = false;

				// The callback marks that a route exists and returns Break, so the walk stops at
				// the first trade route found. A planet with no routes leaves anyFound false and
				// is hidden.
				planet.DoForTradeRoutes(delegate (TradeRoute Route, MetaMapNode other, PlanetRawResourceType dummy1, PlanetRawResourceType dummy2)
				{
					anyFound = true;
					return ProcessorDelegateReturnType.Break;
				});

				if (anyFound == false)
				{
					return false;
				}

				break;

			case ContractType.AidOtherPlanetInColonizingMoon:
				// Only planets with at least one uncolonized moon in their stockpile can be helped
				// to colonize.
				if (planet.Stockpile[StockpileItemType.UncolonizedMoons] <= 0)
				{
					return false;
				}

				break;

			case ContractType.PacifyDistantAFADemonstrators:
				if (planet.Owner == ParentNode.Owner)
				{
					return false;
				}

				// The target must hold insurgents or demonstrators; having either one is enough to
				// show the planet.
				if (planet.Stockpile[StockpileItemType.AntiFederationInsurgents] <= 0 && planet.Stockpile[StockpileItemType.AntiFederationDemonstrators] <= 0)
				{
					return false;
				}

				break;

			case ContractType.DeployTerraformingKit:
				// Uses the compatibility value reported for the planet's own owner; a value of 4
				// or more hides the planet from kit deployment.
				float kitNeededPop = planet.Owner.State.GetCompatibilityFor(planet);

				if (kitNeededPop >= 4)
				{
					return false;
				}

				NodeBuildingType neededKit = World.Instance.GetTerraformingKitForRace(planet.Owner.Type);

				// Walks the building types from SolarShield up to, but not including, NumTypes,
				// and inspects only those marked as terraforming kits that are present on the
				// planet.
				for (NodeBuildingType currentKitType = NodeBuildingType.SolarShield; currentKitType < NodeBuildingType.NumTypes; ++currentKitType)
				{
					if (currentKitType.GetData().IsTerraformingKit == false)
					{
						continue;
					}

					if (planet.Buildings[currentKitType] <= 0)
					{
						continue;
					}

					// The planet is hidden if any present kit has reached 10 buildings, or if a
					// present kit is not the owner's race kit. For example, 3 of the correct kit
					// still shows the planet, and a planet with no kits at all passes.
					if (planet.Buildings[currentKitType] >= 10)
					{
						return false;
					}

					if (currentKitType != neededKit)
					{
						return false;
					}
				}

				break;
		}

		return true;
	}

	public bool GetIsFirstRaceSelectionValidForDisplay(MetaMapNode ParentNode, RaceTypeData Item)
	{
		// Dead or non-spacefaring races are hidden for every contract type, before any
		// per-contract rule is applied.
		if (Item.State.GetIsStillAlive() == false || Item.State.IsSpacefaring == false)
		{
			return false;
		}

		switch (BaseType)
		{
			case ContractType.GiftOutpost:
				break;

			case ContractType.PlantFalseEvidenceOfInternationalConspiracy:
				if (ParentNode.Owner.State.CurrentAlliance != AllianceType.None && ParentNode.Owner.State.CurrentAlliance == Item.State.CurrentAlliance)
				{
					return false;
				}

				if (ParentNode.Owner.Type == Item.Type)
				{
					return false;
				}

				break;

			case ContractType.Skylaxian_AttackAnotherRace:
				// Compares the candidate race data with the planet's owner to exclude the owning
				// race itself.
				if (Item == ParentNode.Owner)
				{
					return false;
				}

				if (ParentNode.Owner.State.GetCanDeclareWarOn(Item.State, true) == false)
				{
					return false;
				}

				break;

			case ContractType.Skylaxian_StopAttacking:
				if (Item == ParentNode.Owner)
				{
					return false;
				}

				if (ParentNode.Owner.State.GetIsAttacking(Item.State) == false)
				{
					return false;
				}

				break;

			case ContractType.Skylaxian_ConvinceOtherRaceToJoinFederation:
				if (Item == ParentNode.Owner)
				{
					return false;
				}

				if (ParentNode.Owner.State.GetCanInviteIntoFederation(Item.State) == false)
				{
					return false;
				}

				// Reads the first entry of RequiresRace, so this case expects that list to be
				// non-empty. When that race is Andor, Burlust and Thoraxian are excluded, which is
				// the opposite of the Acutian variant below.
				if (RequiresRace[0] == RaceType.Andor)
				{
					switch (Item.Type)
					{
						case RaceType.Burlust:
						case RaceType.Thoraxian:
							return false;
					}
				}

				break;

			case ContractType.Skylaxian_ShareTechWithOtherRace:
				if (Item == ParentNode.Owner)
				{
					return false;
				}

				if (ParentNode.Owner.State.GetCanGiftAnyTech(Item.State) == false)
				{
					return false;
				}

				break;

			case ContractType.Skylaxian_CreateFederationWithOtherRace:
				if (Item == ParentNode.Owner)
				{
					return false;
				}

				if (ParentNode.Owner.State.GetCanInviteIntoFederation(Item.State) == false)
				{
					return false;
				}

				break;

			case ContractType.SubvertRelationsBetweenRaces:
				if (Item.State.GetIsEligibleForBoarineSubvertRelations() == false)
				{
					return false;
				}

				break;

			case ContractType.EncourageRelationsBetweenRaces:
				if (Item.State.GetIsEligibleForBoarineEncourageRelations() == false)
				{
					return false;
				}

				break;

			case ContractType.Acutian_ConvinceOtherRaceToJoinFederation:
				// The Acutian version lists only Burlust and Thoraxian.
				switch (Item.Type)
				{
					case RaceType.Burlust:
					case RaceType.Thoraxian:
						break;

					default:
						return false;
				}

				break;

			case ContractType.SendEnvironmentalAid:
			case ContractType.SendEconomicAid:
			case ContractType.SendMedicalAid:
			case ContractType.SendPeacekeepers:
				if (Item == ParentNode.Owner)
				{
					return false;
				}

				if (Item.State.GetIsStillAlive() == false)
				{
					return false;
				}

				break;

			case ContractType.SendWarshipEngineers:
				if (Item == ParentNode.Owner)
				{
					return false;
				}

				if (Item.State.GetIsStillAlive() == false)
				{
					return false;
				}

				// can't want to give it to another race that's got muchy-muchy more than the minimum
				if (Item.State.GetNumberOfRacesIHaveMoreMilitaryThan() > 4)
				{
					return false;
				}

				break;

			case ContractType.SpeakOnYourBehalf:
				int otherInfluence = Item.State.Influence;

				// Only races with influence strictly between -90 and 25 are shown. For example, 24
				// passes, while 25 and -90 are hidden.
				if (otherInfluence >= 25)
				{
					return false;
				}

				// can't help people who hate the whole galaxy - mainly because a single race can never help
				// a space borer or a Vora
				if (otherInfluence <= -90)
				{
					return false;
				}

				break;

			case ContractType.SootheWarlust:
				if (Item.State.GetIsStillAlive() == false)
				{
					return false;
				}

				// Needs a race that out-militaries at least 4 others. SendWarshipEngineers rejects
				// more than 4, so a count of exactly 4 qualifies for both contracts.
				if (Item.State.GetNumberOfRacesIHaveMoreMilitaryThan() < 4)
				{
					return false;
				}

				break;

			case ContractType.BrokerTruce:
				if (Item.State.GetIsStillAlive() == false)
				{
					return false;
				}

				// A truce is offered only for races currently attacking someone or being attacked.
				if (Item.State.GetIsAttackingAny() == false && Item.State.GetIsUnderAttack() == false)
				{
					return false;
				}

				break;

			case ContractType.SmuggleInResistanceFighters:
				if (World.Instance.GetHasPirateBaseOfRace(Item.Type) == false)
				{
					return false;
				}

				if (Item == ParentNode.Owner)
				{
					return false;
				}

				// A race that still owns planets must have an attitude of -75 or lower toward the
				// owner. A race with no planets passes whatever its attitude.
				if (Item.State.GetNumberOfOwnedPlanets() > 0 && Item.State.GetAttitude(ParentNode.Owner.Type) > -75)
				{
					return false;
				}

				break;

			case ContractType.InciteResistance:
				if (Item == ParentNode.Owner)
				{
					return false;
				}

				// The node must host expatriates or refugees of that race; either group alone is
				// enough.
				if (ParentNode.MinorityPopulation[Item.Type][MinorityPopulationType.Expatriate] <= 0 && ParentNode.MinorityPopulation[Item.Type][MinorityPopulationType.Refugee] <= 0)
				{
					return false;
				}

				if (Item.State.GetNumberOfOwnedPlanets() > 0 && Item.State.GetAttitude(ParentNode.Owner.Type) > -75)
				{
					return false;
				}

				break;

			case ContractType.PrisonBreak:
				if (Item == ParentNode.Owner)
				{
					return false;
				}

				if (ParentNode.MinorityPopulation[Item.Type][MinorityPopulationType.Prisoner] <= 0)
				{
					return false;
				}

				// The prisoner case uses a looser attitude cutoff: anything at 0 or below passes,
				// provided the race still owns planets.
				if (Item.State.GetNumberOfOwnedPlanets() > 0 && Item.State.GetAttitude(ParentNode.Owner.Type) > 0)
				{
					return false;
				}

				break;

			case ContractType.AttackPlanetaryDefensiveArmadasWithHelp:
				if (Item == ParentNode.Owner)
				{
					return false;
				}

				if (ParentNode.Owner.State.CurrentAlliance != AllianceType.None && ParentNode.Owner.State.CurrentAlliance == Item.State.CurrentAlliance)
				{
					return false;
				}

				if (Item.State.GetNumberOfOwnedPlanets() <= 0)
				{
					return false;
				}

				// The helper race must own planets and have an attitude of -50 or lower toward the
				// owner, e.g. -49 hides it.
				if (Item.State.GetAttitude(ParentNode.Owner.Type) > -50)
				{
					return false;
				}

				break;

			case ContractType.AttackAFAOnFederationPlanet:
			case ContractType.AttackAFAOnNonFederationPlanet:
				if (Item == ParentNode.Owner)
				{
					return false;
				}

				if (Item.State.GetNumberOfOwnedPlanets() <= 0)
				{
					return false;
				}

				// Unlike the hostile cases above, these require a non-negative attitude; exactly 0
				// passes.
				if (Item.State.GetAttitude(ParentNode.Owner.Type) < 0)
				{
					return false;
				}

				break;

			case ContractType.AssistOrbitalBombardment:
				if (Item == ParentNode.Owner)
				{
					return false;
				}

				if (ParentNode.Owner.State.CurrentAlliance != AllianceType.None && ParentNode.Owner.State.CurrentAlliance == Item.State.CurrentAlliance)
				{
					return false;
				}

				// Honorable races are never offered for bombardment; others also need an attitude
				// of -25 or lower and must not share a real alliance with the owner.
				if (Item.IsHonorable)
				{
					return false;
				}

				if (Item.State.GetAttitude(ParentNode.Owner.Type) > -25)
				{
					return false;
				}

				break;
		}

		return true;
	}

	public bool GetIsSecondRaceSelectionValidForDisplay(MetaMapNode ParentNode, RaceTypeData Item, RaceTypeData FirstSelection)
	{
		// Nothing is listed for the second race until a first race has been picked.
		if (FirstSelection == null)
		{
			return false;
		}


		if (Item.State.GetIsStillAlive() == false || Item.State.IsSpacefaring == false)
		{
			return false;
		}

		switch (BaseType)
		{
			case ContractType.SubvertRelationsBetweenRaces:
				// For the paired-race contracts, the second race must differ from the first by
				// reference and meet the same eligibility test.
				if (Item == FirstSelection)
				{
					return false;
				}

				if (Item.State.GetIsEligibleForBoarineSubvertRelations() == false)
				{
					return false;
				}

				break;

			case ContractType.EncourageRelationsBetweenRaces:
				if (Item == FirstSelection)
				{
					return false;
				}

				if (Item.State.GetIsEligibleForBoarineEncourageRelations() == false)
				{
					return false;
				}

				break;

			case ContractType.BrokerTruce:
				if (Item == FirstSelection)
				{
					return false;
				}

				if (Item.State.GetIsStillAlive() == false)
				{
					return false;
				}

				// Either direction of attack qualifies; the pair is hidden only when neither race
				// is attacking the other.
				if (Item.State.GetIsAttacking(FirstSelection.State) == false && FirstSelection.State.GetIsAttacking(Item.State) == false)
				{
					return false;
				}

				break;
		}

		return true;
	}

	public bool GetIsShipTypeSelectionValidForDisplay(MetaMapNode ParentNode, ShipTypeData Item)
	{
		switch (BaseType)
		{
			case ContractType.RaidPlanetForShipDesign:
				// Excludes ship types the player may never own, flagships, outposts and civilian
				// types before looking at the owner's designs.
				if (Item.CanPlayerNeverHaveThis == true)
				{
					return false;
				}

				if (Item.IsFlagshipType == true)
				{
					return false;
				}

				if (Item.IsOutpostCategory == true)
				{
					return false;
				}

				if (Item.IsCivilianGoodie == true)
				{
					return false;
				}

				// if other race doesn't have it, never mind in any case
				if (ParentNode.Owner.State.Designs[Item.Type] == null)
				{
					return false;
				}

				// if we have it already then no need to raid for that, obvs
				if (World.Instance.GetDoesPlayerHaveDesignAtLeastAsGoodAs(ParentNode.Owner.State.Designs[Item.Type]))
				{
					return false;
				}

				// if other race doesn't use it on their real ships, don't take that!
				if (ShipTypeData.MilitaryTypes.Contains(Item) == false)
				{
					return false;
				}

				break;
		}

		return true;
	}

	public bool GetIsShipDesignSelectionValidForDisplay(MetaMapNode ParentNode, ShipDesign Item)
	{
		switch (BaseType)
		{
			case ContractType.GiftShipDesign:
				if (Item.TypeData.RequiresRaceType != RaceType.None && Item.TypeData.RequiresRaceType != ParentNode.Owner.Type)
				{
					return false;
				}

				if (Item.TypeData.CanOnlyBePlayerShip || Item.TypeData.CanNeverBeChosenForRandomSpawns)
				{
					return false;
				}

				// Looks up the player's own design of the same ship type, since the gift is made
				// from what the player holds.
				ShipDesign playerDesign = World.Instance.PlayerDesigns[Item.TypeData.Type];

				if (playerDesign == null)
				{
					// player has no such ship design... how to give it away then?
					return false;
				}

				if (ParentNode.Owner.State.GetHasDesignAtLeastAsGoodAs(World.Instance.PlayerDesigns[Item.TypeData.Type]))
				{
					// don't see that this is an issue, we could give them a lesser version
				}

				break;
		}

		return true;
	}

	public bool GetIsDiseaseSelectionValidForDisplay(MetaMapNode ParentNode, DiseaseTypeData Item)
	{
		switch (Type)
		{
			case ContractType.ReserarchAndDistributeVaccine:
				// Diseases without a preventing tech cannot have a vaccine, so they are hidden.
				if (Item.PreventedBy == TechType.None)
				{
					return false;
				}

				bool foundIt = false;

				// The type is copied into a local so the closure below compares against a fixed
				// value.
				DiseaseType itemType = Item.Type;

				// Visits every planet without stopping early and sets foundIt if any planet
				// currently has this disease; the disease is shown only if it is active somewhere.
				World.Instance.DoForPlanets(delegate (MetaMapNode planet)
				{
					if (planet.CurrentDisease != itemType)
					{
						return;
					}

					foundIt = true;
				});

				if (foundIt == false)
				{
					return false;
				}

				break;
		}

		return true;
	}

	public bool GetIsEvidenceSelectionValidForDisplay(MetaMapNode ParentNode, EvidenceTypeData Item)
	{
		switch (Type)
		{
			case ContractType.Burlust_BlackmailPrimaryWarlord:
			case ContractType.Burlust_BlackmailFirstNonPrimeWarlord:
			case ContractType.Burlust_BlackmailSecondNonPrimeWarlord:
				if (World.Instance.PlayerEvidenceItems[Item.Type] <= 0)
				{
					// don't allow non-existent evidence
					return false;
				}

				// AnyWarlord evidence fits all three blackmail contracts. PrimeWarlord evidence
				// fits only the primary one, and NonPrimeWarlord evidence fits only the two
				// non-prime ones. Blackmail types not listed here fall through and are shown.
				switch (Item.BlackmailType)
				{
					case EvidenceBlackmailType.None:
						return false;

					case EvidenceBlackmailType.AnyWarlord:
						break;

					case EvidenceBlackmailType.PrimeWarlord:
						if (Type != ContractType.Burlust_BlackmailPrimaryWarlord)
						{
							return false;
						}

						break;

					case EvidenceBlackmailType.NonPrimeWarlord:
						if (Type == ContractType.Burlust_BlackmailPrimaryWarlord)
						{
							return false;
						}

						break;
				}

				break;

			case ContractType.Burlust_HandOverIncriminatingEvidenceToPrimeWarlord:
			case ContractType.Burlust_HandOverIncriminatingEvidenceToFirstNonPrimeWarlord:
			case ContractType.Burlust_HandOverIncriminatingEvidenceToSecondNonPrimeWarlord:
				if (World.Instance.PlayerEvidenceItems[Item.Type] <= 0)
				{
					// don't allow non-existent evidence
					return false;
				}

				// Mirrors the blackmail rules, using the evidence's judge type and the hand-over
				// contracts instead.
				switch (Item.JudgeType)
				{
					case EvidenceJudgeType.None:
						return false;

					case EvidenceJudgeType.AnyWarlord:
						break;

					case EvidenceJudgeType.PrimeWarlord:
						if (Type != ContractType.Burlust_HandOverIncriminatingEvidenceToPrimeWarlord)
						{
							return false;
						}

						break;

					case EvidenceJudgeType.NonPrimeWarlord:
						if (Type == ContractType.Burlust_HandOverIncriminatingEvidenceToPrimeWarlord)
						{
							return false;
						}

						break;
				}

				break;
		}

		return true;
	}

	public bool GetIsBribeItemSelectionValidForDisplay(MetaMapNode ParentNode, BribeTypeData Item)
	{
		switch (Type)
		{
			case ContractType.BuyBribeItem:
				// any bribe item is ok
				break;

			case ContractType.SellBribeItem:
				// Selling requires the player to hold at least one of that bribe item; buying
				// allows every item.
				if (World.Instance.PlayerBribeItems[Item.Type] <= 0)
				{
					// don't allow non-existent bribe items
					return false;
				}

				break;
		}

		return true;
	}

	public bool GetIsNumberSelectionValidForDisplay(MetaMapNode ParentNode, int Item)
	{
		switch (Type)
		{
			case ContractType.BuyBribeItem:
				// Each bribe item costs 2500 bargaining power. For example, with 6000 power, 2
				// items (5000) are shown and 3 (7500) are hidden.
				if (Item * 2500 > World.Instance.BargainingPower)
				{
					return false;
				}

				break;
			case ContractType.SellBribeItem:
				break;
			case ContractType.SellRawResources:
				break;
			case ContractType.BuyHydralTech:
				// Hydral tech is priced at 5000 per unit against the same bargaining power.
				if (Item * 5000 > World.Instance.BargainingPower)
				{
					return false;
				}

				break;
			default:
				break;
		}

		return true;
	}

	public bool GetIsPilotTypeSelectionValidForDisplay(MetaMapNode ParentNode, PilotType Item)
	{
		// Every pilot type is accepted for every contract.
		return true;
	}

	public bool GetIsIndustrySelectionValidForDisplay(MetaMapNode ParentNode, AcutianIndustryType Item)
	{
		// The only case is empty, so every industry type is accepted.
		switch (Type)
		{
			case ContractType.HelpConstructAcutianIndustrialBuilding:
				break;
		}

		return true;
	}

	public bool GetIsPartySelectionValidForDisplay(MetaMapNode ParentNode, AndorPartyType Item)
	{
		switch (Type)
		{
			case ContractType.MakeImpassionedSpeechForParty:
			case ContractType.MakeConvincingArgumentsAgainstParty:
				// Parties with no seats in the Andor parliament are hidden for both speech
				// contracts.
				if (World.Instance.AndorParliament[Item] <= 0)
				{
					// you can't talk about a party if it doesn't exist... 
					return false;
				}

				break;
		}

		return true;
	}

	public int GetCostInLeverage(MetaMapNode Node, RaceType ClientRace, RaceType RaceToAnger)
	{
		RaceType raceToJudge;

		if (ClientRace != RaceType.None && ClientRace != Node.Owner.Type)
		{
			// if the client is another race than we are, the client is the one we have to impress
			raceToJudge = ClientRace;
		}
		else
		{
			// if the client is either us or unknown, the target is the one we have to impress
			raceToJudge = RaceToAnger;
		}

		// Starts from the base CostInLeverage and multiplies in each multiplier this contract
		// enables, one after another. The happy multiplier depends on RaceToAnger and the mad
		// multiplier on ClientRace, and each is skipped when its race is None.
		float cost = CostInLeverage;

		RaceState sourceState = Node.Owner.State;

		if (UsesInfluenceMultiplier)
		{
			cost *= sourceState.GetInfluenceMultiplier();
		}

		if (UsesBadInfluenceMultiplier)
		{
			cost *= sourceState.GetBadInfluenceMultiplier();
		}

		if (UsesHappyAgainstRaceMultiplier && RaceToAnger != RaceType.None)
		{
			cost *= Node.Owner.State.GetHappyMultiplierAgainstRace(RaceToAnger);
		}

		if (UsesMadAgainstRaceMultiplier && ClientRace != RaceType.None)
		{
			cost *= Node.Owner.State.GetMadMultiplierAgainstRace(ClientRace);
		}

		if (UsesRacialWellbeingMulitplier)
		{
			cost *= Node.Owner.State.GetRacialWellbeingMultiplier();
		}

		// Raises the cost to LeverageCostMinimum if needed, then rounds up. For example, a base of
		// 10 with a 0.75 multiplier gives 7.5; with a minimum of 5 that becomes 8, and with a
		// minimum of 9 it becomes 9.
		if (cost < LeverageCostMinimum)
		{
			cost = LeverageCostMinimum;
		}

		return Mathf.CeilToInt(cost);
	}

	public bool GetShouldInvalidatingReasonPreventDisplayAtAll(AbilityUseResultType InvalidatingReason)
	{
		// Calls the three-argument overload with false and discards the string it outputs, for
		// callers that only need the yes/no answer.
		string unusedReason;
		return this.GetShouldInvalidatingReasonPreventDisplayAtAll(InvalidatingReason, false, out unusedReason);
	}
}
