/*
 * Holds the per-planet rules for choosing buildings and techs to build, running trade routes,
 * working out resource income, installing and removing alien rulers, rolling the hive queen's
 * mood, and splitting the planetary budget. The random pickers share the scratch lists
 * eligibleBuildingTypes and eligibleTechTypes, which each one clears before filling. Every trade
 * query runs through DoForTradeRoutes, which walks the global World.Instance.TradeRoutes list and
 * passes each route touching this node to a callback. Methods that take DoPredictionOnly always
 * record their Contract consequences, but change world state only when the flag is false.
 */
using System;
using System.Collections.Generic;

public partial class MetaMapNode
{
	/// <summary>
	/// Keeps only the valid buildings with the top priority, then picks one at random. For example,
	/// if A (High), B (Low) and C (High) are valid, B is dropped and A or C is returned. The result
	/// lives in the shared scratch list, so that list is overwritten on the next call.
	/// </summary>
	public NodeBuildingType GetRandomBuildableBuilding(bool IsForRandomBuildingConstruction)
	{
		// The list is a field shared with other pickers, so whatever a previous call left in it
		// must be cleared first.
		eligibleBuildingTypes.Clear();
		// Starts at None and only rises, ending at the largest Priority among the valid buildings.
		BuildingPriority highestPriority = BuildingPriority.None;
		for (NodeBuildingType nodeBuildingType = NodeBuildingType.SolarShield; nodeBuildingType < NodeBuildingType.Length; nodeBuildingType++)
		{
			if (nodeBuildingType.GetData().GetIsValidFor(this, IsForRandomBuildingConstruction, false))
			{
				eligibleBuildingTypes.Add(nodeBuildingType);
				if (highestPriority < nodeBuildingType.GetData().Priority)
				{
					highestPriority = nodeBuildingType.GetData().Priority;
				}
			}
		}
		// Nothing is valid, so return None rather than index into an empty list below.
		if (eligibleBuildingTypes.Count <= 0)
		{
			return NodeBuildingType.None;
		}
		for (int i = 0; i < eligibleBuildingTypes.Count; i++)
		{
			if (eligibleBuildingTypes[i].GetData().Priority < highestPriority)
			{
				// The i-- makes the loop recheck this index, which now holds the element that
				// shifted down after the removal.
				eligibleBuildingTypes.RemoveAt(i--);
			}
		}
		return eligibleBuildingTypes[Configuration.PermanentRandom.Next(0, eligibleBuildingTypes.Count)];
	}

	/// <summary>
	/// AI purchase picker: it only considers buildings that are paid for in the given resource, not
	/// excluded from AI paid construction, and valid for this node. It draws uniformly, with no
	/// priority filter.
	/// </summary>
	public NodeBuildingType GetRandomBuyableBuildingForAI(PlanetRawResourceType Resource)
	{
		// The node must hold at least the AI cost ceiling for this resource before any building
		// paid in it is considered.
		if (ResourceStores[Resource] < NodeBuildingTypeData.MaxBuildingCostPerResource_AI[(int)Resource])
		{
			return NodeBuildingType.None;
		}
		eligibleBuildingTypes.Clear();
		for (NodeBuildingType nodeBuildingType = NodeBuildingType.SolarShield; nodeBuildingType < NodeBuildingType.Length; nodeBuildingType++)
		{
			if (nodeBuildingType.GetData().NotEligibleForAIInitiatedPaidConstruction || nodeBuildingType.GetData().ResourceTypeRequiredForPaidConstruction != Resource || !nodeBuildingType.GetData().GetIsValidFor(this, false, false))
			{
				continue;
			}
			eligibleBuildingTypes.Add(nodeBuildingType);
		}
		if (eligibleBuildingTypes.Count <= 0)
		{
			return NodeBuildingType.None;
		}
		return eligibleBuildingTypes[Configuration.PermanentRandom.Next(0, eligibleBuildingTypes.Count)];
	}

	/// <summary>
	/// Finds a tech the AI could research next to unlock a building paid in this resource. It needs
	/// twice the AI cost ceiling in stores. CostOfTech is overwritten each time a new tech is
	/// added, so it holds the value taken from the last building that added one.
	/// </summary>
	public TechType GetRandomBuyableLowestLevelBuildingRelatedTechForAI(PlanetRawResourceType Resource, out int CostOfTech)
	{
		CostOfTech = 0;
		if (ResourceStores[Resource] < NodeBuildingTypeData.MaxBuildingCostPerResource_AI[(int)Resource] * 2)
		{
			return TechType.None;
		}
		eligibleTechTypes.Clear();
		for (NodeBuildingType nodeBuildingType = NodeBuildingType.SolarShield; nodeBuildingType < NodeBuildingType.Length; nodeBuildingType++)
		{
			// Buildings with no tech prerequisite are skipped. The third argument is true here,
			// unlike in the plain building picker.
			if (nodeBuildingType.GetData().TechPrereq == TechType.None || nodeBuildingType.GetData().NotEligibleForAIInitiatedPaidConstruction || nodeBuildingType.GetData().ResourceTypeRequiredForPaidConstruction != Resource || !nodeBuildingType.GetData().GetIsValidFor(this, false, true))
			{
				continue;
			}
			if (!Owner.State.ResearchedTechs.Contains(nodeBuildingType.GetData().TechPrereq) && !eligibleTechTypes.Contains(nodeBuildingType.GetData().TechPrereq))
			{
				eligibleTechTypes.Add(nodeBuildingType.GetData().TechPrereq);
				CostOfTech = nodeBuildingType.GetData().ResourceCountRequiredForPaidConstruction_AI;
			}
		}
		if (eligibleTechTypes.Count <= 0)
		{
			return TechType.None;
		}
		// Walks backwards from the original end, so prerequisites appended during this loop are
		// not themselves expanded.
		for (int index = eligibleTechTypes.Count - 1; index >= 0; index--)
		{
			TechType tech = eligibleTechTypes[index];
			if (tech.GetData().AllPrerequisites == null)
			{
				continue;
			}
			for (int i = 0; i < tech.GetData().AllPrerequisites.Count; i++)
			{
				TechType techType = tech.GetData().AllPrerequisites[i];
				if (!Owner.State.ResearchedTechs.Contains(techType) && !eligibleTechTypes.Contains(techType))
				{
					eligibleTechTypes.Add(techType);
				}
			}
		}
		// Keeps only techs whose listed prerequisites are all researched. For example, if a
		// building needs T3, T3 lists T2 and T1, T2 lists T1, and only T1 is researched, the list
		// becomes [T3, T2], T3 is removed, and T2 is returned. Techs with a null prerequisite list
		// stay.
		for (int j = 0; j < eligibleTechTypes.Count; j++)
		{
			TechType techType2 = eligibleTechTypes[j];
			if (techType2.GetData().AllPrerequisites == null)
			{
				continue;
			}
			bool allPrerequisitesResearched = true;
			for (int k = 0; k < techType2.GetData().AllPrerequisites.Count; k++)
			{
				if (!Owner.State.ResearchedTechs.Contains(techType2.GetData().AllPrerequisites[k]))
				{
					allPrerequisitesResearched = false;
					break;
				}
			}
			if (!allPrerequisitesResearched)
			{
				// Removes the tech and steps j back so the element that shifted into this slot is
				// checked next.
				eligibleTechTypes.RemoveAt(j);
				j--;
			}
		}
		return eligibleTechTypes[Configuration.PermanentRandom.Next(0, eligibleTechTypes.Count)];
	}

	/// <summary>
	/// Builds a weighted pool: each industry that has linked buildings adds one random building,
	/// plus one more for each CEO of that industry. With one matching CEO, an industry adds two
	/// entries against one for an industry with no CEO, so its buildings are picked two times in
	/// three.
	/// </summary>
	public NodeBuildingType GetAcutianIndustryBuildingToBuild()
	{
		eligibleBuildingTypes.Clear();
		for (AcutianIndustryType acutianIndustryType = AcutianIndustryType.Transportation; acutianIndustryType < AcutianIndustryType.Length; acutianIndustryType++)
		{
			// A scratch list reused for each industry, holding every building tied to the current
			// one.
			tempStatic_GetAcutianIndustryBuildingToBuild.Clear();
			for (NodeBuildingType nodeBuildingType = NodeBuildingType.SolarShield; nodeBuildingType < NodeBuildingType.Length; nodeBuildingType++)
			{
				if (nodeBuildingType.GetData().RelatedAcutianIndustry == acutianIndustryType)
				{
					tempStatic_GetAcutianIndustryBuildingToBuild.Add(nodeBuildingType);
				}
			}
			if (tempStatic_GetAcutianIndustryBuildingToBuild.Count <= 0)
			{
				continue;
			}
			eligibleBuildingTypes.Add(tempStatic_GetAcutianIndustryBuildingToBuild[Configuration.PermanentRandom.Next(0, tempStatic_GetAcutianIndustryBuildingToBuild.Count)]);
			for (int i = 0; i < AcutianCEOs.Count; i++)
			{
				if (AcutianCEOs[i].AcutianCEOIndustry == acutianIndustryType)
				{
					eligibleBuildingTypes.Add(tempStatic_GetAcutianIndustryBuildingToBuild[Configuration.PermanentRandom.Next(0, tempStatic_GetAcutianIndustryBuildingToBuild.Count)]);
				}
			}
		}
		return eligibleBuildingTypes[Configuration.PermanentRandom.Next(0, eligibleBuildingTypes.Count)];
	}

	/// <summary>
	/// Only acts when at least one building of that type exists, so the count never goes below zero
	/// and the consequences run only when a building was removed.
	/// </summary>
	public void LoseBuildingToSabotage(NodeBuildingType buildingType)
	{
		if (Buildings[buildingType] > 0)
		{
			Buildings[buildingType]--;
			buildingType.GetData().DoSabotageConsequences(this, true, false);
		}
	}

	public int GetRawResourceStores(PlanetRawResourceType Resource)
	{
		return ResourceStores[Resource];
	}

	/// <summary>
	/// Calls Processor for each route that has this node as an end. The arguments are the route,
	/// the partner planet, the resource arriving here and the resource leaving here, so as origin
	/// this node receives DestinationResource and sends OriginResource. Routes that do not touch
	/// this node keep the Continue result.
	/// </summary>
	public void DoForTradeRoutes(TradeRouteProcessorDelegate Processor)
	{
		for (int i = 0; i < World.Instance.TradeRoutes.Count; i++)
		{
			TradeRoute tradeRoute = World.Instance.TradeRoutes[i];
			ProcessorDelegateReturnType processorDelegateReturnType = ProcessorDelegateReturnType.Continue;
			if (tradeRoute.OriginPlanet == this)
			{
				processorDelegateReturnType = Processor(tradeRoute, tradeRoute.DestinationPlanet, tradeRoute.DestinationResource, tradeRoute.OriginResource);
			}
			if (tradeRoute.DestinationPlanet == this)
			{
				processorDelegateReturnType = Processor(tradeRoute, tradeRoute.OriginPlanet, tradeRoute.OriginResource, tradeRoute.DestinationResource);
			}
			// RemoveAndBreak deletes the current route from the global list before the loop stops.
			switch (processorDelegateReturnType)
			{
			case ProcessorDelegateReturnType.RemoveAndBreak:
				World.Instance.TradeRoutes.RemoveAt(i--);
				break;
			}
			// Both Break and RemoveAndBreak end the walk, so at most one route is removed per
			// call.
			if (processorDelegateReturnType == ProcessorDelegateReturnType.Break || processorDelegateReturnType == ProcessorDelegateReturnType.RemoveAndBreak)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Returns Break at the first match, so only the existence of a route is found, not a count.
	/// </summary>
	private bool GetAreThereAnyIncomingTradeRoutesOf(PlanetRawResourceType Resource)
	{
		bool foundIt = false;
		DoForTradeRoutes(delegate(TradeRoute Route, MetaMapNode Other, PlanetRawResourceType Incoming, PlanetRawResourceType Outgoing)
		{
			if (Incoming == Resource)
			{
				foundIt = true;
				return ProcessorDelegateReturnType.Break;
			}
			return ProcessorDelegateReturnType.Continue;
		});
		return foundIt;
	}

	/// <summary>
	/// A real run picks a resource at random from every type from Cesium up to Length, adds a
	/// colonized moon for it, and announces it. A prediction run only records the consequence, with
	/// no resource name, because none has been chosen.
	/// </summary>
	public void DoColonizeMoon(bool DoPredictionOnly)
	{
		if (!DoPredictionOnly)
		{
			tempList_DoColonizeMoon.Clear();
			for (PlanetRawResourceType planetRawResourceType = PlanetRawResourceType.Cesium; planetRawResourceType < PlanetRawResourceType.Length; planetRawResourceType++)
			{
				tempList_DoColonizeMoon.Add(planetRawResourceType);
			}
			if (tempList_DoColonizeMoon.Count > 0)
			{
				PlanetRawResourceType planetRawResourceType2 = tempList_DoColonizeMoon[Configuration.PermanentRandom.Next(0, tempList_DoColonizeMoon.Count)];
				ColonizedMoonsForResources[planetRawResourceType2]++;
				// Takes an uncolonized moon from the stockpile only when one is available, so the
				// stockpile does not go below zero.
				if (Stockpile[StockpileItemType.UncolonizedMoons] >= 1f)
				{
					Stockpile[StockpileItemType.UncolonizedMoons] -= 1f;
				}
				Contract.AddConsequence(ConsequenceType.ColonizeMoon, planetRawResourceType2.GetData().Name);
				RacialBleat racialBleat = RacialBleat.Create(BleatType.MoonColonizedAtPlanet, Owner.Type, this);
				racialBleat.RelatedResourceType = planetRawResourceType2;
				World.Instance.AddNewBleat(racialBleat);
			}
		}
		else
		{
			Contract.AddConsequence(ConsequenceType.ColonizeMoon);
		}
	}

	/// <summary>
	/// Base generation is multiplied by one plus the colonized moons. Each mine paired with a plant
	/// adds 40, and each unpaired mine adds 10. Plants beyond the mine count add nothing, and
	/// plants with no mines add nothing. Example: base 100 with 2 moons gives 300, and 3 mines with
	/// 1 plant add 40 + 20, giving 360.
	/// </summary>
	public int GetMonthlyDirectResourceIncome(PlanetRawResourceType Resource)
	{
		int income = ResourceGenerationPerMonth[Resource];
		income += income * ColonizedMoonsForResources[Resource];
		int mineCount = Buildings[NodeBuildingTypeData.ResourceMines[(int)Resource].Type];
		if (mineCount > 0)
		{
			int plantCount = Buildings[NodeBuildingTypeData.ResourceProcessingPlants[(int)Resource].Type];
			if (plantCount > 0)
			{
				if (plantCount > mineCount)
				{
					// Caps the plants at the mine count, so 3 mines and 5 plants count as 3 pairs,
					// adding 120.
					plantCount = mineCount;
				}
				income += plantCount * 40;
				mineCount -= plantCount;
			}
			if (mineCount > 0)
			{
				income += mineCount * 10;
			}
		}
		return income;
	}

	/// <summary>
	/// Accepts incoming routes only while direct income is below 1500: 1499 accepts, 1500 refuses.
	/// Trade route income is not part of this figure.
	/// </summary>
	public bool GetWillAcceptIncomingTradeRoutesOfType(PlanetRawResourceType Resource)
	{
		int monthlyDirectResourceIncome = GetMonthlyDirectResourceIncome(Resource);
		if (monthlyDirectResourceIncome >= 1500)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Each 500 of direct income above 800 allows one outgoing route, using integer division that
	/// truncates toward zero. Example: 1800 gives 2 and 1299 gives 0. Below 800 the result is 0 or
	/// negative (300 gives -1), which never exceeds a route count.
	/// </summary>
	public int GetOutgoingTradeRouteMax(PlanetRawResourceType Resource)
	{
		int monthlyDirectResourceIncome = GetMonthlyDirectResourceIncome(Resource);
		monthlyDirectResourceIncome -= 800;
		return monthlyDirectResourceIncome / 500;
	}

	/// <summary>
	/// Counts the routes where this node sends the resource. Each route is counted once per
	/// matching direction.
	/// </summary>
	public int GetOutgoingTradeRouteCount(PlanetRawResourceType Resource)
	{
		int result = 0;
		DoForTradeRoutes(delegate(TradeRoute Route, MetaMapNode Other, PlanetRawResourceType Incoming, PlanetRawResourceType Outgoing)
		{
			if (Outgoing == Resource)
			{
				result++;
			}
			return ProcessorDelegateReturnType.Continue;
		});
		return result;
	}

	public int GetIncomingTradeRouteCount(PlanetRawResourceType Resource)
	{
		int result = 0;
		DoForTradeRoutes(delegate(TradeRoute Route, MetaMapNode Other, PlanetRawResourceType Incoming, PlanetRawResourceType Outgoing)
		{
			if (Incoming == Resource)
			{
				result++;
			}
			return ProcessorDelegateReturnType.Continue;
		});
		return result;
	}

	/// <summary>
	/// Each outgoing route of the resource is worth a flat 500.
	/// </summary>
	public int GetOutgoingTradeRouteIncome(PlanetRawResourceType Resource)
	{
		int result = 0;
		DoForTradeRoutes(delegate(TradeRoute Route, MetaMapNode Other, PlanetRawResourceType Incoming, PlanetRawResourceType Outgoing)
		{
			if (Outgoing == Resource)
			{
				result += 500;
			}
			return ProcessorDelegateReturnType.Continue;
		});
		return result;
	}

	/// <summary>
	/// Each incoming route is worth 500, or 1500 while RateTripledForXMonths is positive.
	/// </summary>
	public int GetIncomingTradeRouteIncome(PlanetRawResourceType Resource)
	{
		int result = 0;
		DoForTradeRoutes(delegate(TradeRoute Route, MetaMapNode Other, PlanetRawResourceType Incoming, PlanetRawResourceType Outgoing)
		{
			if (Incoming == Resource)
			{
				result += ((Route.RateTripledForXMonths > 0) ? 1500 : 500);
			}
			return ProcessorDelegateReturnType.Continue;
		});
		return result;
	}

	public bool GetMayFormTradeRouteWith(MetaMapNode Other)
	{
		PlanetRawResourceType IncomingResource;
		PlanetRawResourceType OutgoingResource;
		return GetMayFormTradeRouteWith(Other, out IncomingResource, out OutgoingResource);
	}

	/// <summary>
	/// IncomingResource gets the first resource, in enum order, that this node can still send and
	/// Other accepts. OutgoingResource gets the first that Other can still send and this node
	/// accepts. The out values are only meaningful when the result is true, since IncomingResource
	/// may be set when it returns false.
	/// </summary>
	public bool GetMayFormTradeRouteWith(MetaMapNode Other, out PlanetRawResourceType IncomingResource, out PlanetRawResourceType OutgoingResource)
	{
		IncomingResource = PlanetRawResourceType.None;
		OutgoingResource = PlanetRawResourceType.None;
		// Planets with the same owner never trade, and neither side may be anti-trade.
		if (Owner == Other.Owner)
		{
			return false;
		}
		if (Owner.IsAntiTrade)
		{
			return false;
		}
		if (Other.Owner.IsAntiTrade)
		{
			return false;
		}
		List<PlanetRawResourceType> acceptableResources = new List<PlanetRawResourceType>();
		for (PlanetRawResourceType planetRawResourceType = PlanetRawResourceType.Cesium; planetRawResourceType < PlanetRawResourceType.Length; planetRawResourceType++)
		{
			if (Other.GetWillAcceptIncomingTradeRoutesOfType(planetRawResourceType))
			{
				acceptableResources.Add(planetRawResourceType);
			}
		}
		for (PlanetRawResourceType planetRawResourceType2 = PlanetRawResourceType.Cesium; planetRawResourceType2 < PlanetRawResourceType.Length; planetRawResourceType2++)
		{
			// Spare capacity means the outgoing maximum is above the current outgoing count.
			if (GetOutgoingTradeRouteMax(planetRawResourceType2) > GetOutgoingTradeRouteCount(planetRawResourceType2) && acceptableResources.Contains(planetRawResourceType2))
			{
				IncomingResource = planetRawResourceType2;
				break;
			}
		}
		if (IncomingResource == PlanetRawResourceType.None)
		{
			return false;
		}
		List<PlanetRawResourceType> acceptableResources2 = new List<PlanetRawResourceType>();
		for (PlanetRawResourceType planetRawResourceType3 = PlanetRawResourceType.Cesium; planetRawResourceType3 < PlanetRawResourceType.Length; planetRawResourceType3++)
		{
			if (GetWillAcceptIncomingTradeRoutesOfType(planetRawResourceType3))
			{
				acceptableResources2.Add(planetRawResourceType3);
			}
		}
		for (PlanetRawResourceType planetRawResourceType4 = PlanetRawResourceType.Cesium; planetRawResourceType4 < PlanetRawResourceType.Length; planetRawResourceType4++)
		{
			if (Other.GetOutgoingTradeRouteMax(planetRawResourceType4) > Other.GetOutgoingTradeRouteCount(planetRawResourceType4) && acceptableResources2.Contains(planetRawResourceType4))
			{
				OutgoingResource = planetRawResourceType4;
				break;
			}
		}
		if (OutgoingResource == PlanetRawResourceType.None)
		{
			return false;
		}
		return true;
	}

	public bool GetHasTradeRouteWith(MetaMapNode Other)
	{
		bool foundIt = false;
		// Stops at the first route whose partner is Other.
		DoForTradeRoutes(delegate(TradeRoute Route, MetaMapNode Partner, PlanetRawResourceType Incoming, PlanetRawResourceType Outgoing)
		{
			if (Partner == Other)
			{
				foundIt = true;
				return ProcessorDelegateReturnType.Break;
			}
			return ProcessorDelegateReturnType.Continue;
		});
		return foundIt;
	}

	/// <summary>
	/// The only requirement for breaking a route is that one exists with Other.
	/// </summary>
	public bool GetMayBreakTradeRouteWith(MetaMapNode Other)
	{
		if (!GetHasTradeRouteWith(Other))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Needs an existing route, and Other's PrimaryKeyID must not already be in the tariff list.
	/// GetMayLiftTariffAgainst checks the reverse.
	/// </summary>
	public bool GetMayAddTariffAgainst(MetaMapNode Other)
	{
		if (!GetHasTradeRouteWith(Other))
		{
			return false;
		}
		if (TariffedPlanetIDs.Contains(Other.PrimaryKeyID))
		{
			return false;
		}
		return true;
	}

	public bool GetMayLiftTariffAgainst(MetaMapNode Other)
	{
		if (!GetHasTradeRouteWith(Other))
		{
			return false;
		}
		if (!TariffedPlanetIDs.Contains(Other.PrimaryKeyID))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// A real run resets the deal multipliers to 1, the mood to None and the swing countdown to 0.
	/// The AlienDied consequence is recorded in both modes while a queen exists, and it is taken
	/// before the queen is cleared because it needs her name.
	/// </summary>
	public void DoHiveQueenDeathLogic(bool FromAssassination, bool DoPredictionOnly)
	{
		if (!DoPredictionOnly)
		{
			for (ContractType contractType = ContractType.SurpriseAttackFleet; contractType < ContractType.Length; contractType++)
			{
				HiveQueenDealCostMultipliers[contractType] = 1f;
			}
			HiveQueenMonthsUntilNextMoodSwing = 0;
			HiveQueenMood = ThoraxianHiveQueenMood.None;
		}
		if (HiveQueen != null)
		{
			Contract.AddConsequence(ConsequenceType.AlienDied, HiveQueen.Name);
			if (!DoPredictionOnly)
			{
				HiveQueen.EnsureIsDead();
				HiveQueen = null;
			}
		}
		if (DoPredictionOnly)
		{
			return;
		}
		// An assassination raises the local and global counters, sets a nine-month wait for the
		// next queen, and switches the owner's navy to raiding. Any other death resets the local
		// count and the wait to zero.
		if (FromAssassination)
		{
			HiveQueenLocalAssassinations++;
			World.Instance.HiveQueenGlobalAssassinations++;
			MonthsUntilNextHiveQueen = 9;
			Owner.State.CurrentNavalPriority = NavyPriorityType.Raid;
			Owner.State.ReevaluateAllShipPriorities();
		}
		else
		{
			HiveQueenLocalAssassinations = 0;
			MonthsUntilNextHiveQueen = 0;
		}
	}

	/// <summary>
	/// Resets the deal multipliers and counters, sets the mood to Neutral, creates the queen, then
	/// rolls a mood at once. Passing true makes that roll log as a mood swing even if Neutral is
	/// drawn again, and it also sets the first swing countdown.
	/// </summary>
	public void DoHiveQueenInstallationLogic()
	{
		for (ContractType contractType = ContractType.SurpriseAttackFleet; contractType < ContractType.Length; contractType++)
		{
			HiveQueenDealCostMultipliers[contractType] = 1f;
		}
		HiveQueenLocalAssassinations = 0;
		HiveQueenMonthsUntilNextMoodSwing = 0;
		HiveQueenMood = ThoraxianHiveQueenMood.Neutral;
		HiveQueen = Alien.CreateNewOnServerOnly(RaceType.Thoraxian, this);
		MonthsUntilNextHiveQueen = 0;
		DoHiveQueenMoodSwingLogic(true);
		RacialBleat item = RacialBleat.Create(BleatType.NewThoraxianHiveQueen, RaceType.Thoraxian, this);
		World.Instance.AddNewBleat(item);
	}

	public void DoSpokespeltianInstallationLogic()
	{
		Spokespeltian = Alien.CreateNewOnServerOnly(RaceType.Peltian, this);
	}

	public void DoSpokespeltianDeathLogic()
	{
		if (Spokespeltian != null)
		{
			Spokespeltian.EnsureIsDead();
			Spokespeltian = null;
		}
	}

	/// <summary>
	/// New Boarine regents start with Defense as their priority.
	/// </summary>
	public void DoBoarineRegentInstallationLogic()
	{
		BoarineRegent = Alien.CreateNewOnServerOnly(RaceType.Boarine, this);
		BoarineRegent.BoarinePriority = BoarineRegentPriority.Defense;
	}

	/// <summary>
	/// When a regent exists, the consequence is recorded in both modes. A real run also raises the
	/// world's assassinated-regent counter, kills the regent and clears the field.
	/// </summary>
	public void DoBoarineRegentDeathLogic(bool WasAssassination, bool DoPredictionOnly)
	{
		if (BoarineRegent != null)
		{
			Contract.AddConsequence(ConsequenceType.AlienDied, BoarineRegent.Name);
			if (!DoPredictionOnly)
			{
				World.Instance.NumberOfAssassinatedBoarineRegents++;
				BoarineRegent.EnsureIsDead();
				BoarineRegent = null;
			}
		}
	}

	/// <summary>
	/// RemoveAt(i--) brings i back to 0 each pass, so every CEO at the head is killed and removed
	/// until the list is empty.
	/// </summary>
	public void DoAcutianCEOTrioDeathLogic()
	{
		for (int i = 0; i < AcutianCEOs.Count; i++)
		{
			AcutianCEOs[i].EnsureIsDead();
			AcutianCEOs.RemoveAt(i--);
		}
	}

	/// <summary>
	/// Creates warlords until there are three. The first one created while no prime warlord is in
	/// the list becomes prime, and later ones see it and stay non-prime. If three or more are
	/// already present, nothing is created.
	/// </summary>
	public void DoBurlustWarlordTrioInstallationLogic()
	{
		while (BurlustWarlords.Count < 3)
		{
			Alien alien = Alien.CreateNewOnServerOnly(RaceType.Burlust, this);
			bool hasPrimeWarlord = false;
			for (int i = 0; i < BurlustWarlords.Count; i++)
			{
				if (BurlustWarlords[i].BurlustIsPrimeWarlord)
				{
					hasPrimeWarlord = true;
					break;
				}
			}
			if (!hasPrimeWarlord)
			{
				alien.BurlustIsPrimeWarlord = true;
			}
			BurlustWarlords.Add(alien);
		}
	}

	/// <summary>
	/// Same pattern as the CEO removal: each pass kills and removes the head until the list is
	/// empty.
	/// </summary>
	public void DoBurlustWarlordTrioDeathLogic()
	{
		for (int i = 0; i < BurlustWarlords.Count; i++)
		{
			BurlustWarlords[i].EnsureIsDead();
			BurlustWarlords.RemoveAt(i--);
		}
	}

	/// <summary>
	/// During a bounty event for this resource, a gift shifts influence by AmountGiven / 12, with a
	/// minimum of 1: 30 gives 2, and 5 gives 0, which is raised to 1. Each real gift lowers the
	/// event counter by one whatever its size, and the event ends at zero. Stores grow only in real
	/// runs.
	/// </summary>
	public void DoGivenResourceLogic(PlanetRawResourceType Resource, int AmountGiven, bool DoPredictionOnly)
	{
		if (CurrentEvent != null && CurrentEvent.Type == NodeEventType.BountyForResourceType && CurrentEvent.RelatedResource == Resource)
		{
			int influenceShift = AmountGiven / 12;
			if (influenceShift < 1)
			{
				influenceShift = 1;
			}
			Owner.State.ShiftInfluence(InfluenceFactorType.Gifts, influenceShift, DoPredictionOnly);
			if (!DoPredictionOnly)
			{
				CurrentEvent.Counter--;
				if (CurrentEvent.Counter <= 0)
				{
					EndCurrentEvent(false);
				}
			}
		}
		if (!DoPredictionOnly)
		{
			ResourceStores[Resource] += AmountGiven;
		}
	}

	/// <summary>
	/// Resets the swing countdown, then gives each mood a weight from compatibility, attitudes,
	/// influence, planet RCI values and the local assassination count. Only moods with a positive
	/// weight enter the draw, and if none does the mood stays as it was. Example for Warlike, with
	/// incompatibility 0.25, negative attitudes totalling 20 and one prior assassination: 10 + 25 +
	/// 5 - 4 = 36.
	/// </summary>
	public void DoHiveQueenMoodSwingLogic(bool IsFromInitialInstallation)
	{
		HiveQueenMonthsUntilNextMoodSwing = Configuration.PermanentRandom.NextInclus(40, 80);
		tempStatic_DoHiveQueenMoodSwingLogic.Clear();
		// Clamped at zero so that compatibility above 1 cannot lower the weights that use it.
		float incompatibility = 1f - Owner.State.GetCompatibilityFor(this);
		if (incompatibility < 0f)
		{
			incompatibility = 0f;
		}
		int totalNegativeAttidue = 0;
		int totalPositiveAttitude = 0;
		World.Instance.DoForRacesMeeting(null, delegate(RaceState race)
		{
			// Negative attitudes toward other living races add up as a positive magnitude in
			// totalNegativeAttidue, and positive attitudes add up separately.
			if (race != Owner.State && race.GetIsStillAlive())
			{
				int attitude = Owner.State.GetAttitude(race.TypeData.Type);
				if (attitude < 0)
				{
					totalNegativeAttidue -= attitude;
				}
				else if (attitude > 0)
				{
					totalPositiveAttitude += attitude;
				}
			}
		});
		int positiveInfluence = Owner.State.Influence;
		if (positiveInfluence < 0)
		{
			positiveInfluence = 0;
		}
		int negativeInfluence = Owner.State.Influence;
		if (negativeInfluence > 0)
		{
			negativeInfluence = 0;
		}
		int totalNegativeEconAndEnvironment = 0;
		// Adds only negative Economic and Environmental values across the owner's planets, so this
		// total is zero or below.
		Owner.State.DoForPlanets(delegate(MetaMapNode node)
		{
			if (node.GetRCIValue(RCIBarType.Economic) < 0)
			{
				totalNegativeEconAndEnvironment += node.GetRCIValue(RCIBarType.Economic);
			}
			if (node.GetRCIValue(RCIBarType.Environmental) < 0)
			{
				totalNegativeEconAndEnvironment += node.GetRCIValue(RCIBarType.Environmental);
			}
		});
		for (ThoraxianHiveQueenMood thoraxianHiveQueenMood = ThoraxianHiveQueenMood.Warlike; thoraxianHiveQueenMood < ThoraxianHiveQueenMood.Length; thoraxianHiveQueenMood++)
		{
			int weight = 0;
			switch (thoraxianHiveQueenMood)
			{
			case ThoraxianHiveQueenMood.Warlike:
				weight += 10;
				weight += UnityEngine.Mathf.CeilToInt(incompatibility * 100f);
				weight += UnityEngine.Mathf.CeilToInt((float)totalNegativeAttidue * 0.25f);
				weight -= (HiveQueenLocalAssassinations + 1) * 2;
				break;
			case ThoraxianHiveQueenMood.Neutral:
				weight += 3;
				weight += UnityEngine.Mathf.CeilToInt((float)totalPositiveAttitude * 0.4f);
				break;
			case ThoraxianHiveQueenMood.Cooperative:
				weight += UnityEngine.Mathf.CeilToInt((float)positiveInfluence * 0.1f);
				weight -= UnityEngine.Mathf.CeilToInt(incompatibility * 10f);
				weight -= (HiveQueenLocalAssassinations + 1) * 2;
				break;
			case ThoraxianHiveQueenMood.Defensive:
				weight++;
				// The RCI total is not positive, so this lowers the weight. For example, a total
				// of -30 with no assassinations gives 1 - 3 + 1 = -1, and Defensive is left out of
				// the draw.
				weight += UnityEngine.Mathf.CeilToInt((float)totalNegativeEconAndEnvironment * 0.1f);
				weight += HiveQueenLocalAssassinations + 1;
				break;
			case ThoraxianHiveQueenMood.Brooding:
				weight += 10;
				weight -= UnityEngine.Mathf.CeilToInt((float)positiveInfluence * 0.1f);
				weight += HiveQueenLocalAssassinations + 1;
				break;
			case ThoraxianHiveQueenMood.Contemplative:
				weight += 5;
				// negativeInfluence is zero or below, so subtracting its ceiling raises the
				// Contemplative weight.
				weight -= UnityEngine.Mathf.CeilToInt((float)negativeInfluence * 0.1f);
				break;
			}
			if (weight > 0)
			{
				tempStatic_DoHiveQueenMoodSwingLogic.AddItem(thoraxianHiveQueenMood, weight);
			}
		}
		ThoraxianHiveQueenMood hiveQueenMood = HiveQueenMood;
		if (tempStatic_DoHiveQueenMoodSwingLogic.GetHasItems())
		{
			HiveQueenMood = tempStatic_DoHiveQueenMoodSwingLogic.PickRandomItemAndReplace(Configuration.PermanentRandom);
		}
		tempStatic_DoHiveQueenMoodSwingLogic.Clear();
		// A roll that keeps the same mood logs the stable action, except on installation, where a
		// swing is always logged.
		if (!IsFromInitialInstallation && hiveQueenMood == HiveQueenMood)
		{
			RaceAction raceAction = RaceAction.Create(Owner.State, RaceActionType.HiveQueenMoonRemainsStable);
			raceAction.TargetNode = this;
			raceAction.RelatedRaceType = raceAction.TargetNode.Owner.Type;
			raceAction.RelatedHiveQueenMood = HiveQueenMood;
			Owner.State.PassiveLogAction(raceAction);
		}
		else
		{
			RaceAction raceAction2 = RaceAction.Create(Owner.State, RaceActionType.HiveQueenMoodSwing);
			raceAction2.TargetNode = this;
			raceAction2.RelatedRaceType = raceAction2.TargetNode.Owner.Type;
			raceAction2.RelatedHiveQueenMood = HiveQueenMood;
			Owner.State.PassiveLogAction(raceAction2);
		}
		// A Brooding queen rerolls every contract's multiplier: rolls below 15 double the cost,
		// rolls from 15 to 47 halve it, and higher rolls keep it at 1. Every other mood resets all
		// multipliers to 1.
		if (HiveQueenMood == ThoraxianHiveQueenMood.Brooding)
		{
			for (ContractType contractType = ContractType.SurpriseAttackFleet; contractType < ContractType.Length; contractType++)
			{
				int roll = Configuration.PermanentRandom.Next(0, 100);
				if (roll < 15)
				{
					HiveQueenDealCostMultipliers[contractType] = 2f;
				}
				else if (roll < 48)
				{
					HiveQueenDealCostMultipliers[contractType] = 0.5f;
				}
				else
				{
					HiveQueenDealCostMultipliers[contractType] = 1f;
				}
			}
			return;
		}
		for (ContractType contractType2 = ContractType.SurpriseAttackFleet; contractType2 < ContractType.Length; contractType2++)
		{
			HiveQueenDealCostMultipliers[contractType2] = 1f;
		}
	}

	/// <summary>
	/// Sets each category's priority, maps it to a value, and divides by the total so the
	/// percentages add up to 1. Example: Low, Normal and High give 10/70, 20/70 and 40/70. If the
	/// total is zero, every percentage stays 0.
	/// </summary>
	public void ReevaluateBudget(int Month)
	{
		RaceState state = Owner.State;
		for (PlanetaryBudgetCategory planetaryBudgetCategory = PlanetaryBudgetCategory.ArmadaImprovement; planetaryBudgetCategory < PlanetaryBudgetCategory.Length; planetaryBudgetCategory++)
		{
			BudgetPriorities[planetaryBudgetCategory] = HelperGetBudgetPriority(planetaryBudgetCategory, state);
		}
		int totalPriorityValue = 0;
		for (PlanetaryBudgetCategory planetaryBudgetCategory2 = PlanetaryBudgetCategory.ArmadaImprovement; planetaryBudgetCategory2 < PlanetaryBudgetCategory.Length; planetaryBudgetCategory2++)
		{
			totalPriorityValue += HelperGetBudgetPriorityValue(BudgetPriorities[planetaryBudgetCategory2]);
			// Cleared in this pass so that a zero total still leaves every percentage at 0.
			BudgetPercentages[planetaryBudgetCategory2] = 0f;
		}
		if (totalPriorityValue > 0)
		{
			for (PlanetaryBudgetCategory planetaryBudgetCategory3 = PlanetaryBudgetCategory.ArmadaImprovement; planetaryBudgetCategory3 < PlanetaryBudgetCategory.Length; planetaryBudgetCategory3++)
			{
				BudgetPercentages[planetaryBudgetCategory3] = (float)HelperGetBudgetPriorityValue(BudgetPriorities[planetaryBudgetCategory3]) / (float)totalPriorityValue;
			}
		}
	}

	/// <summary>
	/// Low, Normal and High map to 10, 20 and 40. Any other priority maps to 0, so that category
	/// gets no share.
	/// </summary>
	private int HelperGetBudgetPriorityValue(PlanetaryBudgetPriority Priority)
	{
		switch (Priority)
		{
		case PlanetaryBudgetPriority.Low:
			return 10;
		case PlanetaryBudgetPriority.Normal:
			return 20;
		case PlanetaryBudgetPriority.High:
			return 40;
		default:
			return 0;
		}
	}
}
