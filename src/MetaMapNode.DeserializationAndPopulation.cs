using UnityEngine;
using System;
using System.Linq;

public partial class MetaMapNode {
	/// <summary>
	/// Fields are read in one fixed order with fixed types, and the writer must match it exactly,
	/// since any shift misreads every later field. The version checks read and discard fields that
	/// older saves still hold.
	/// </summary>
	public static MetaMapNode DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
		MetaMapNodeType newType = (MetaMapNodeType)InputBuffer.ReadInt32();
		int newPrimaryKeyID = InputBuffer.ReadInt32();
		// Type and key are read first because the constructor needs them.
		MetaMapNode newNode = new MetaMapNode(newPrimaryKeyID, newType);
		newNode.Name = InputBuffer.ReadString();
		newNode.Location.x = InputBuffer.ReadFloat();
		newNode.Location.y = InputBuffer.ReadFloat();
		newNode.Owner = RaceTypeData.Lookup[InputBuffer.ReadInt32()];
		newNode.OverrideImageType = (NodeImageType)InputBuffer.ReadInt32();
		newNode.OverrideImageWidth = InputBuffer.ReadInt32();
		// The image type and width are always read first, so the stream stays aligned whether or
		// not the image loads. No image is loaded for type None, an empty image name, or a width
		// of 0 or less.
		if (newNode.OverrideImageType != NodeImageType.None && newNode.OverrideImageType.GetData().ImageName != string.Empty && newNode.OverrideImageWidth > 0)
			newNode.OverrideImage = Game.Instance.LoadImage("Planets/" + newNode.OverrideImageType.GetData().ImageName, newNode.OverrideImageWidth, CompressionType.OptionalCompressed, TextureWrapMode.Clamp);
		newNode.NodeID = InputBuffer.ReadString();
		// This is resolved by ID through World.Instance at this point in the load, so it only sees
		// what the world holds now. The same goes for the alien lookups below.
		newNode.Destination = World.Instance.FindMetaMapNodeByID(InputBuffer.ReadInt32());
		newNode.DestinationOffset.x = InputBuffer.ReadFloat();
		newNode.DestinationOffset.y = InputBuffer.ReadFloat();
		newNode.LastDestinationOffsetFromKeyBind = InputBuffer.ReadBool();
		newNode.LastDestinationOffsetFromMouse = InputBuffer.ReadBool();
		newNode.PlanetTypeData = global::PlanetTypeData.Lookup[InputBuffer.ReadInt32()];
		newNode.IsPlayerOwned = InputBuffer.ReadBool();
		newNode.UsableLandArea = InputBuffer.ReadInt32();
		newNode.UnusableLandArea = InputBuffer.ReadInt32();
		newNode._hasPlayerInformant = InputBuffer.ReadBool();
		newNode.HasBeenDestroyedByMetaMapAOE = InputBuffer.ReadBool();

		// Older saves carry a bool here; it is read and dropped to keep later fields aligned.
		if ( DeserializingWorldVersion < WorldSerializationVersion.RemovedVanillaV3Fields ) {
			InputBuffer.ReadBool();
		}

		newNode.OutpostTypeToConstruct = (MetaMapNodeType)InputBuffer.ReadInt32();
		newNode.WasUnderOverwhelmingAttackOnLastCheck = InputBuffer.ReadBool();
		newNode.CurrentAngleRadians = InputBuffer.ReadFloat();
		newNode.TrendingRCIValue = (RCIBarType)InputBuffer.ReadInt32();
		newNode.TrendingPositive = InputBuffer.ReadBool();
		newNode.TrendRemainingMonths = InputBuffer.ReadInt32();
		newNode.CurrentDisease = (DiseaseType)InputBuffer.ReadInt32();
		if ( DeserializingWorldVersion < WorldSerializationVersion.PeopleAndDarknessFixedSaving ) {
			//read away a float that wasn't being saved
			InputBuffer.ReadFloat();
			//and don't get the remaining time either
			newNode.OutsourcedContractRemainingTime = 0;
		} else {
			newNode.OutsourcedContractRemainingTime = InputBuffer.ReadInt32();
		}
		newNode.IsDerelict = InputBuffer.ReadBool();
		newNode.HasDoubledShipConstructionRateForXMonths = InputBuffer.ReadInt32();
		newNode.MonthsSinceDiseaseBegan = InputBuffer.ReadInt32();
		newNode.DiseaseIsInRemission = InputBuffer.ReadBool();
		newNode.HiveQueenMood = (ThoraxianHiveQueenMood)InputBuffer.ReadInt32();
		newNode.HiveQueenLocalAssassinations = InputBuffer.ReadInt32();
		newNode.HiveQueenMonthsUntilNextMoodSwing = InputBuffer.ReadInt32();
		newNode.MonthsUntilNextHiveQueen = InputBuffer.ReadInt32();
		newNode.BirthRateDoubledForXMonths = InputBuffer.ReadInt32();
		newNode.NormalConstructionProjectType = (NodeBuildingType)InputBuffer.ReadInt32();
		newNode.NormalConstructionProjectMonthsRemaining = InputBuffer.ReadFloat();
		newNode.ExtraConstructionProjectType = (NodeBuildingType)InputBuffer.ReadInt32();
		newNode.ExtraConstructionProjectMonthsRemaining = InputBuffer.ReadFloat();
		newNode.ArmadaImprovementMonthsRemaining = InputBuffer.ReadFloat();
		newNode.ArmadaConstructionMonthsRemaining = InputBuffer.ReadFloat();
		newNode.ProgressTowardsNextUnitOfUsableLand = InputBuffer.ReadFloat();
		newNode.HiveQueen = World.Instance.FindAlienByID( InputBuffer.ReadInt32() );
		newNode.Spokespeltian = World.Instance.FindAlienByID( InputBuffer.ReadInt32() );
		newNode.PeltianVotingProxies = InputBuffer.ReadFloat();
		newNode.MonthsUntilNextRogueAsteroidOrThoraxianHunter = InputBuffer.ReadInt32();
		newNode.LastDX = InputBuffer.ReadFloat();
		newNode.LastDY = InputBuffer.ReadFloat();
		newNode.BoarineRegent = World.Instance.FindAlienByID( InputBuffer.ReadInt32() );
		newNode.NormalAcutianIndustrialBuildingUnderConstruction = (NodeBuildingType)InputBuffer.ReadInt32();
		newNode.NormalAcutianIndustrialBuildingMonthsRemaining = InputBuffer.ReadFloat();
		newNode.ExtraAcutianIndustrialBuildingUnderConstruction = (NodeBuildingType)InputBuffer.ReadInt32();
		newNode.ExtraAcutianIndustrialBuildingMonthsRemaining = InputBuffer.ReadFloat();
		newNode.InfluenceChangeFromAcutianBuildingsDestroyed = InputBuffer.ReadInt32();
		newNode.MonthsUntilNextAcutianIndustryQuorum = InputBuffer.ReadInt32();
		newNode.AllShipProductionShutDownForXMonths = InputBuffer.ReadInt32();
		newNode.ShipConstructionSpeedQuarteredForXMonths = InputBuffer.ReadInt32();
		newNode.RemainingCiviliansLeftToKillBeforePOW = InputBuffer.ReadFloat();
		newNode.SolarDateOfLastGroundInvasion = InputBuffer.ReadFloat();
		newNode.SpecialImageType = (NodeImageType)InputBuffer.ReadInt32();
		newNode.SpaceJunkBuildup = InputBuffer.ReadInt32();
		// no longer load or save MonthsToRemainImmuneToMetaMapAOE, since it ruins too many possible strategies
        if (DeserializingWorldVersion < WorldSerializationVersion.RemovedVanillaV3Fields)
        { 
            // Older saves still hold that float, so it is read and dropped.
            InputBuffer.ReadFloat();
		}
		newNode.OriginalOwner = (RaceType)InputBuffer.ReadInt32();
		newNode.ScheduledAutoResolveCombatWithNodeID = InputBuffer.ReadInt32();
		newNode.ScheduledAutoResovleCombatTimer = InputBuffer.ReadFloat();
		newNode.ScheduledAutoResolveCombatBlockingMovement = InputBuffer.ReadBool();
		newNode.SecondsUntilNextSkirmisherSpawn = InputBuffer.ReadFloat();
		newNode.ShouldBeRemovedWhenContractIDNoLongerPresent = InputBuffer.ReadInt32();

		// Each collection is preceded by its count, and a count of 0 reads nothing further.
		int newContractCount = InputBuffer.ReadInt32();
		for ( int i = 0; i < newContractCount; i++ ) {
			newNode.Contracts.Add( Contract.DeserializeFrom( newNode, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
		}

		int newArmadaCount = InputBuffer.ReadInt32();
		for ( int i = 0; i < newArmadaCount; i++ ) {
			newNode.DefenseArmadas.Add( Armada.DeserializeFrom( newNode, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
		}

		int newPopCount = InputBuffer.ReadInt32();
		for ( int i = 0; i < newPopCount; i++ ) {
			// Entries map by position onto enum values, so the enum order must match the order
			// used when saving. The same holds for each indexed block below.
			newNode.Population[(ProfessionType)i] = InputBuffer.ReadInt32();
		}

		int newStockpileCount = InputBuffer.ReadInt32();
		for ( int i = 0; i < newStockpileCount; i++ ) {
			newNode.Stockpile[(StockpileItemType)i] = InputBuffer.ReadFloat();
		}

		int newMinorityPopCount = InputBuffer.ReadInt32();
		for ( int i = 0; i < newMinorityPopCount; i++ ) {
			// A false flag means the race had no array, and its slot is left untouched.
			bool arrayIsPresent = InputBuffer.ReadBool();
			if ( !arrayIsPresent )
				continue;
			// The array is sized to the current enum length, while the stored length read next
			// drives the loop.
			newNode.MinorityPopulation[(RaceType)i] = new ZenmevelEnumIndexedArray_MinorityPopulationType<int>( MinorityPopulationType.Length );
			int length = InputBuffer.ReadInt32(); //read the stored length, since the array type may have changed size since saving
			for ( int j = 0; j < length; j++ ) {
				newNode.MinorityPopulation[(RaceType)i][(MinorityPopulationType)j] = InputBuffer.ReadInt32();
			}
		}

		int newRCICount = InputBuffer.ReadInt32();
		for ( int i = 0; i < newRCICount; i++ ) {
			newNode.RCIValues[(RCIBarType)i] = InputBuffer.ReadInt32();
		}

		bool hasEvent = InputBuffer.ReadBool();
		if ( hasEvent )
			newNode.CurrentEvent = NodeEvent.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );

		int newPastEventCount = InputBuffer.ReadInt32();
		for ( int i = 0; i < newPastEventCount; i++ ) {
			newNode.PastEvents.Add( NodeEvent.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
		}

		int newDiseaseCount = InputBuffer.ReadInt32();
		for ( int i = 0; i < newDiseaseCount; i++ ) {
			newNode.HasHadDiseases.Add( (DiseaseType)InputBuffer.ReadInt32() );
		}

		bool contractExists = InputBuffer.ReadBool();
		if ( contractExists )
			newNode.OutsourcedContract = Contract.DeserializeFrom( newNode, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );

		int newBuildingCount = InputBuffer.ReadInt32();
		for ( int i = 0; i < newBuildingCount; i++ ) {
			newNode.Buildings[(NodeBuildingType)i] = InputBuffer.ReadInt32();
		}

		int newResourceCount = InputBuffer.ReadInt32();
		for ( int i = 0; i < newResourceCount; i++ ) {
			newNode.ResourceStores[(PlanetRawResourceType)i] = InputBuffer.ReadInt32();
		}

        int newResourceCount2 = InputBuffer.ReadInt32();
        for (int i = 0; i < newResourceCount2; i++)
        {
            newNode.ResourceGenerationPerMonth[(PlanetRawResourceType)i] = InputBuffer.ReadInt32();
        }

        int newResourceCount3 = InputBuffer.ReadInt32();
        for (int i = 0; i < newResourceCount3; i++)
        {
            newNode.ColonizedMoonsForResources[(PlanetRawResourceType)i] = InputBuffer.ReadInt32();
        }

        int newTariffedCount = InputBuffer.ReadInt32();
		for (int i = 0; i < newTariffedCount; i++) {
			newNode.TariffedPlanetIDs.Add( InputBuffer.ReadInt32() );
		}

		int newMultCount = InputBuffer.ReadInt32();
		for ( int i = 0; i < newMultCount; i++ ) {
			newNode.HiveQueenDealCostMultipliers[(ContractType)i] = InputBuffer.ReadFloat();
		}

        int newBudgetPrioritiesCount = InputBuffer.ReadInt32();
        for (int i = 0; i < newBudgetPrioritiesCount; i++)
        {
            newNode.BudgetPriorities[(PlanetaryBudgetCategory)i] = (PlanetaryBudgetPriority)InputBuffer.ReadInt32();
        }

        int newBudgetPercentagesCount = InputBuffer.ReadInt32();
        for (int i = 0; i < newBudgetPercentagesCount; i++)
        {
            newNode.BudgetPercentages[(PlanetaryBudgetCategory)i] = InputBuffer.ReadFloat();
        }

        int newAcutianCEOCount = InputBuffer.ReadInt32();
        for (int i = 0; i < newAcutianCEOCount; i++)
        {
            newNode.AcutianCEOs.Add( World.Instance.FindAlienByID( InputBuffer.ReadInt32() ) );
        }

        int newBurlustWarlordCount = InputBuffer.ReadInt32();
        for (int i = 0; i < newBurlustWarlordCount; i++)
        {
            newNode.BurlustWarlords.Add(World.Instance.FindAlienByID(InputBuffer.ReadInt32()));
        }

        int newGraphCount = InputBuffer.ReadInt32();
        for (int i = 0; i < newGraphCount; i++)
        {
            // There is one list per bar type, each with its own count of points. Points are added
            // to the list already held for each type, so those lists must exist before this runs.
            int newListCount = InputBuffer.ReadInt32();
            for (int j = 0; j < newListCount; j++)
            {
                newNode.HistoricalRCIData[(RCIBarType)i].Add( HistoricalDataPoint.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
            }
        }

        int newModifierCount = InputBuffer.ReadInt32();
        for (int i = 0; i < newModifierCount; i++)
        {
            newNode.Modifiers.Add( MetagameModifier.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ));
        }

		int newSpyProbeCount = InputBuffer.ReadInt32();
		for ( int i = 0; i < newSpyProbeCount; i++ ) {
			newNode.SpyProbesByRace[ (RaceType)i ] = InputBuffer.ReadInt32();
		}

        // Bounds are rebuilt from Location rather than saved.
        newNode.SetMetaMapBounds();

        // This raises the world's last primary key to the highest key loaded; it is never lowered
        // here.
        if ( newNode.PrimaryKeyID > World.Instance.GlobalLastMetaMapNodePrimaryKeyID )
            World.Instance.GlobalLastMetaMapNodePrimaryKeyID = newNode.PrimaryKeyID;

        // Images preload last, once the type data and override image are settled.
        newNode.PreloadAllImages();

		return newNode;
	}

	public void PreloadAllImages() {
		TypeData.PreloadAllImages();
		if (OverrideImage != null)
			OverrideImage.CheckIfNeedsToLoad();
	}
	public void SetMetaMapBounds() {
		// This builds a 64 by 64 box centred on Location, so (100.4, 200.6) gives X 68 and Y 169.
		Bounds.X = Mathf.RoundToInt(Location.x - 32);
		Bounds.Y = Mathf.RoundToInt(Location.y - 32);
		Bounds.Width = 64;
		Bounds.Height = 64;
	}

	public bool GetIsKnownToThePlayer() {
		// Unowned nodes are always known, and owned ones only after official contact with the
		// owner's race.
		if ( Owner.Type != RaceType.None && !World.Instance.RacesPlayerHasMadeOfficialContactWith.Contains( Owner.Type ) )
			return false;
		return true;
	}

	public void SetHueVariables() {
		useHSV = true;
		if ( TypeData.IsHQNode ) {
			nextHueShift = ( 0.35f );
		} else if ( TypeData.ShouldBeRemovedIfNoDefenseShips ) {
			if ( Owner.Type != RaceType.None ) {
				nextHueShift = Owner.ShipHueShift;
			} else {
				nextHueShift = RaceType.Acutian.GetData().ShipHueShift;
			}
		}
		// When the node is neither an HQ nor removed without defence ships, nextHueShift keeps its
		// earlier value, and that value alone decides useHSV.
		if ( nextHueShift < 0 ) { //a negative hue shift means no hue shifting at all
			useHSV = false;
		}
	}
    //just so that I don't have to really mess with the element of this class that's mostly dealing with regular world rendering
    public void RenderNode(UnityRenderer R, bool HasOpenWindowOrMouseIsOverWindow) {

    }
    //this is just so that I don't have to mess with the element of this class for regular world rendering
    private void CheckForRenderOverlayData(UnityRenderer R) {

    }

    //this is just so that I don't have to mess with the element of this class for regular world rendering
    public int RenderRCIStuff( UnityRenderer R, int rciIconX, int rciIconY, DrawLayer DrawLayer ) {
        return 0;
    }

    public GameImage GetImage() {
        GameImage image = TypeData.Image;
        if ( OverrideImage != null )
            image = OverrideImage;
        return image;
    }

    public bool CalculateShouldDraw() {
        // With debug output on in developer mode, every node is drawn, even unknown ones.
        if ( Game.Instance.DebugOutputOn && Game.Instance.IsDeveloperMode )
            return true;
        if ( !GetIsKnownToThePlayer() )
            return false;
        // A node with no image is still drawn when it is an HQ or is removed without defence
        // ships.
        if ( GetImage() == null && !TypeData.ShouldBeRemovedIfNoDefenseShips && !TypeData.IsHQNode )
            return false;
        return true;
    }

    public void UpdateNonFixedAnimations() {
        /*do nothing*/
    }

    public int GetDistanceTo( MetaMapNode Other, bool ForbidApproximation ) {
        return GetDistanceTo( ZenmevelPoint.FromUnityVector2( Other.Location ), ForbidApproximation );
    }
    public int GetDistanceTo(ZenmevelPoint OtherPoint, bool ForbidApproximation )
    {
        if ( !ForbidApproximation ) {
            // A limit of -1 always gives the full estimate.
            return Mat.ApproxDistanceBetweenPointsFast( ZenmevelPoint.FromUnityVector2( Location ), OtherPoint, -1 );
        }
        return Mat.DistanceBetweenPoints( ZenmevelPoint.FromUnityVector2( Location ), OtherPoint );
    }

    public MetaMapNode GetNodeIsDockedAt( bool RequireMajorNode, bool RequireMarketNode ) {
        // Only fleet nodes dock. Candidates must be dockable, pass both filters and not be this
        // node.
        if ( !TypeData.IsFleetNode )
            return null;
        int currentDistance = 0;
        MetaMapNode bestNode = null;
        for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ ) {
            MetaMapNode node = World.Instance.AllMetaMapNodes[i];
            if ( !node.TypeData.IsDockableNode )
                continue;
            if ( RequireMajorNode && !node.TypeData.IsMajorDockableNode )
                continue;
            if ( RequireMarketNode && !node.TypeData.IsMarketDockable )
                continue;
            if ( node == this )
                continue;
            // Collision mode returns the first candidate, in list order, that is under one unit
            // away on both axes.
            if ( TypeData.UsesCollisionInsteadDockingLogic ) {
                //This means that we don't care about radius, just have to be on top of it
                if ( Mat.GetAreVector2sAtLeastOneApart(node.Location, this.Location) )
                    continue;
                return node;
            } else {
                //This means you have to be within a certain distance of the node
                int distance = GetDistanceTo( node, false );
                // This uses the approximate distance. With an effective radius of 100, a distance
                // of 149 docks and 150 does not.
                if ( distance >= node.GetEffectiveRadius() + 50 )
                    continue; //too far!
                // Ties keep the earlier node. The starting currentDistance of 0 is never compared,
                // since bestNode is still null then.
                if ( bestNode != null && distance >= currentDistance ) //if we have an earlier node that was better
                    continue;
                currentDistance = distance;
                bestNode = node;
            }
        }
        return bestNode;
    }

    public bool GetHasContractOfType( ContractType Type ) {
        // None matches any client.
        return GetHasContractOfType( Type, RaceType.None );
    }
    public bool GetHasContractOfType( ContractType Type, RaceType Client ) {
        for ( int i = 0; i < Contracts.Count; i++ ) {
            Contract c = Contracts[i];
            if ( c.TypeData.Type != Type )
                continue;
            if ( Client != RaceType.None ) {
                if ( c.ClientRace != Client )
                    continue;
            }
            return true;
        }
        return false;
    }
    public bool GetHasContractOfType(ContractType Type, ShipType ShipType, RaceType RaceToAnger) {
        for (int i = 0; i < Contracts.Count; i++) {
            Contract c = Contracts[i];
            if (c.TypeData.Type != Type)
                continue;
            // None for ShipType or RaceToAnger matches any value.
            if (ShipType != ShipType.None && c.RelatedShipType != ShipType)
                continue;
            if (RaceToAnger != RaceType.None && c.RaceToAnger != RaceToAnger)
                continue;

            return true;
        }
        return false;
    }

    public void RemoveAllContractsOfType( ContractType Type ) {
        for ( int i = 0; i < Contracts.Count; i++ ) {
            Contract c = Contracts[i];
            if ( c.TypeData.Type != Type )
                continue;
            // Stepping i back means the item that shifts into slot i is checked next.
            Contracts.RemoveAt( i-- );
        }
    }

    public void SetValuesFromPlanetType()
    {
        // Nodes without a real planet type are left untouched.
        if ( PlanetTypeData.Type == PlanetType.None )
            return;
        int totalLandArea = Configuration.PermanentRandom.NextInclus(PlanetTypeData.MinimumLandArea, PlanetTypeData.MaximumLandArea);

        if (!PlanetTypeData.StartsWithUnusableLandArea)
        {
            // UnusableLandArea is not set on this path and keeps its earlier value.
            this.UsableLandArea = totalLandArea;
        }
        else
        {
            if (totalLandArea > 200)
            {
                // totalLandArea is above 200 here, so the range from 180 to min(230, total) is
                // never empty. With 210, usable is 180 to 210 and unusable takes the rest.
                int maxTargetUsableArea = 230;
                if (maxTargetUsableArea > totalLandArea)
                    maxTargetUsableArea = totalLandArea;
                this.UsableLandArea = Configuration.PermanentRandom.NextInclus(180, maxTargetUsableArea);
                this.UnusableLandArea = totalLandArea - this.UsableLandArea;
            } else
            {
                float percentUsable = Configuration.PermanentRandom.NextFloat(.6f, .7f);
                // Usable is rounded up and unusable takes the remainder, so the two always sum to
                // the total: 150 at 0.65 gives 98 and 52.
                this.UsableLandArea = Mathf.CeilToInt(totalLandArea * percentUsable);
                this.UnusableLandArea = totalLandArea - this.UsableLandArea;
            }
        }

        // Moons are added, not set, so each call adds more.
        Stockpile[StockpileItemType.Moons] += Configuration.PermanentRandom.NextInclus( PlanetTypeData.MinimumStartingMoons, PlanetTypeData.MaximumStartingMoons );
    }

    //Generally, SetValuesFromPlanetType would be called before this, so that things have a rough starting point for how good the planet is.
    //This would only be called once at the start of the game.
    public void SetInitialGameValuesFromOwningFaction()
    {
        if (PlanetTypeData.Type == PlanetType.None)
            return; //if this is not a true planet, we should not be here
        if (Owner.Type == RaceType.None)
            return; //if this planet is unowned, then also do nothing

        int initialPopulation = Configuration.PermanentRandom.NextInclus(Owner.MinimumStartingPopulation, Owner.MaximumStartingPopulation);
        // This is integer division, so an equilibrium of 9 caps the roll at 4.
        int equilibrium = GetEquilibriumPopulation()/2; //We divide by two because otherwise it just immiediately enters quite a bit of adult mortality, since the children become adults so fast
        if (initialPopulation > equilibrium) //make sure that if the equilibrium is low for some and there's just one unit there, we don't end up with tons of population
            initialPopulation = equilibrium;
        // This is applied after the cap, so even an equilibrium of 0 starts with one child.
        if (initialPopulation < 1)
            initialPopulation = 1;
        //Set the population - just the children so far.
        Population[ProfessionType.Children] = initialPopulation;

        //Now that we have the starting values, the population needs to go to the proper sort of professions
        //We do that by doing effectively what we would for a new maturation.
        MatureThisManyChildren(GetTotalPopulation(false));
    }

    /// <summary>
    /// Each time that someone reaches 17, they will normally reduce the child count by one, and increase another profession by one
    /// </summary>
    public void MatureThisManyChildren(int NumberToMature) {
        bool foundCivForcer = false;
        // Any action of the owner's state that lists the owner's race in PreventsNewSoldiersFor
        // sends every matured child to civilians.
        Owner.State.DoForActions( delegate ( RaceAction action ) {
            if ( action.TypeData.PreventsNewSoldiersFor.Contains( Owner.Type ) )
                foundCivForcer = true;
        } );
        if ( foundCivForcer ) { //if there's a race action preventing new soldiers, then all the children become civilians
            // The count is clamped to the current children first, then to 0.
            if ( NumberToMature > Population[ProfessionType.Children] )
                NumberToMature = Population[ProfessionType.Children];
            if ( NumberToMature < 0 )
                NumberToMature = 0;

            Population[ProfessionType.Children] -= NumberToMature;
            Population[ProfessionType.Civilians] += NumberToMature;
            return;
        }

        for ( ProfessionType i = ProfessionType.Children; i < ProfessionType.Length; i++ ) {
            // Targets are read once, before any child moves. The array must hold at least
            // ProfessionType.Length entries.
            tempStatic_MaturationTargetByProfession[(int)i] = GetDesiredPortion( i );
        }
        // Each step moves one child to the profession whose share is furthest below target, judged
        // as target divided by actual share. The loop stops early once no children are left.
        // Children count in the total, so adult shares sit below their targets while children
        // remain.
        for ( int i = 0; i < NumberToMature; i++ ) {
            if ( Population[ProfessionType.Children] <= 0 ) {
                break;
            }

            ProfessionType mostInDebtProfession = ProfessionType.None;
            float mostInDebtDistance = 0;
            ProfessionType smallestprofessionType = ProfessionType.None;
            int smallestprofessionCount = 0;

            for ( ProfessionType j = ProfessionType.Children; j < ProfessionType.Length; j++ ) {
                float targetPercent = tempStatic_MaturationTargetByProfession[(int)j];
                if ( targetPercent <= 0 ) {
                    continue; //we didn't want none of that!
                }

                int currentCount = Population[j];
                if ( smallestprofessionType == ProfessionType.None || smallestprofessionCount > currentCount ) {
                    smallestprofessionType = j;
                    smallestprofessionCount = currentCount;
                }

                float currentPercent = GetActualPortionOfProfession( j );
                if ( currentPercent >= targetPercent ) {
                    continue; //We're on the case already, so skip this one
                }

                // A share of 0 gives an infinite debt, which wins. For example, with 1 soldier and
                // 2 civilians out of 10 and targets of 0.2 and 0.8, the debts are 2 and 4, so the
                // child becomes a civilian.
                float currentDebt = targetPercent / currentPercent;
                // Strict comparisons keep the earliest profession in enum order on a tie.
                if ( mostInDebtProfession == ProfessionType.None || mostInDebtDistance < currentDebt ) {
                    mostInDebtProfession = j;
                    mostInDebtDistance = currentDebt;
                }
            }

            //If nothing is considered in debt, we just use the smallest profession.  If there is no smallest
            //profession either, then we just grab soldiers as the fallback
            if ( mostInDebtProfession == ProfessionType.None ) {
                mostInDebtProfession = smallestprofessionType;
                if ( mostInDebtProfession == ProfessionType.None ) {
                    mostInDebtProfession = ProfessionType.GroundSoldiers;
                }
            }

            Population[ProfessionType.Children] -= 1;
            Population[mostInDebtProfession] += 1;
        }
    }

    private float GetDesiredPortion( ProfessionType profession ) {
        switch ( profession ) {
            case ProfessionType.GroundSoldiers: return Owner.State.GetDesiredGroundSoldierPercentage(); 
            // Civilians take the remainder, so the two targets sum to 1. Every other profession,
            // children included, gets 0.
            case ProfessionType.Civilians: return 1 - Owner.State.GetDesiredGroundSoldierPercentage();
            
            default: return 0;
        }
    }
    public float GetActualPortionOfProfession(ProfessionType profession) {
        float sum = Population[profession];
        float pop = GetTotalPopulation( false );
        // With no population this is 0 / 0 and gives NaN.
        return sum / (float)pop;
    }

    /// <summary>
    /// This gets the top number for population on this planet - once equilibrium is reached, the planet's population will remain at
    /// this number until its usable land area or its owner's policies change
    /// </summary>
    /// <returns></returns>
    public int GetEquilibriumPopulation() {

        float result = UsableLandArea * Owner.EquilibriumPopulationDensity;

        if ( CurrentDisease != DiseaseType.None && CurrentDisease.GetData().ReducesEquilibriumPopulation ) {
            result *= ( 1 - GetPercentInfected() );
        }

        // Types before SolarShield in enum order are not considered. Each building applies its
        // multiplier again, so they compound: 50 with two buildings at 1.1 gives 60.5, which
        // Mathf.RoundToInt rounds to the even 60.
        for ( NodeBuildingType type = NodeBuildingType.SolarShield; type < NodeBuildingType.Length; type++ ) {
            if ( Buildings[type] <= 0 )
                continue;
            // A multiplier of 1 would change nothing.
            if ( type.GetData().EquilibriumPopulationMultiplier == 1 )
                continue;

            for ( int i = 0; i < Buildings[type]; i++ ) {
                result *= type.GetData().EquilibriumPopulationMultiplier;
            }
        }

        return Mathf.RoundToInt( result );
    }

    public int GetTotalPopulation( bool IncludeRacialMinorities ) {
        int total = 0;
        // The loop starts at None, so any count held in that slot is included.
        for (ProfessionType i = ProfessionType.None; i < ProfessionType.Length; i++) {
            total += Population[i];
        }

        if (IncludeRacialMinorities)
            total += GetTotalMinorityPopulation();

        return total;
    }
    public string GetTotalPopulationAsString( bool IncludeRacialMinorities ) {
        int total = 0;
        for ( ProfessionType i = ProfessionType.None; i < ProfessionType.Length; i++ ) {
            total += Population[i];
        }

        if ( IncludeRacialMinorities )
            total += GetTotalMinorityPopulation();

        // Units are millions: 1500 shows as 1.50 billion, while exactly 1000 stays 1,000 million.
        if ( total > 1000 ) { //with just millions, large populations look frustratingly the same from month to month
            return ( total / 1000f ).ToString( "#,##0.00" ) + "[#e186ff]B[#ffffff]"; //so show billions instead
        }
        return ( total ).ToString( "#,##0" ) + "[#f5ff86]M[#ffffff]";
    }

    public int GetTotalMinorityPopulation() {
        int total = 0;
        for (RaceType race = RaceType.Acutian; race < RaceType.Length; race++) {
            // A null array means that race has no minorities here.
            if (MinorityPopulation[race] == null)
                continue;
            for (MinorityPopulationType type = MinorityPopulationType.Expatriate; type < MinorityPopulationType.Length; type++) {
                total += MinorityPopulation[race][type];
            }
        }

        return total;
    }

    public int GetTotalMinorityPopulation(MinorityPopulationType MinorityType) {
        int total = 0;
        for ( RaceType race = RaceType.Acutian; race < RaceType.Length; race++ ) {
            if ( MinorityPopulation[race] == null )
                continue;
            total += MinorityPopulation[race][MinorityType];
        }

        return total;
    }

    public int GetTotalMinorityPopulation( RaceType Race ) {
        int total = 0;
        if ( MinorityPopulation[Race] != null ) {
            for ( MinorityPopulationType type = MinorityPopulationType.Expatriate; type < MinorityPopulationType.Length; type++ ) {
                total += MinorityPopulation[Race][type];
            }
        }

        return total;
    }
    public int GetTotalMinorityPopulation( RaceType Race, MinorityPopulationType MinorityType ) {
        int total = 0;
        if ( MinorityPopulation[Race] != null ) {
            total += MinorityPopulation[Race][MinorityType];
        }

        return total;
    }

    /// <summary>
    /// Adults only; no children!
    /// </summary>
    public int GetTotalAdultPopulation() {
        int total = 0;
        for ( ProfessionType i = ProfessionType.None; i < ProfessionType.Length; i++ ) {
            if (i == ProfessionType.Children)
                continue;
            total += Population[i];
        }

        return total;
    }

    /// <summary>
    /// Does that depopulation thing, non-elegantly - the old way.  Just subtracts generically, and can kill a bunch of your last pops.
    /// </summary>
    /// <param name="Count"></param>
    public void KillPopulation( int Count, bool CanKillLastPopulation, bool CanReduceInfectedAndAFACounts, bool CanKillMinorities, bool FromExternalSource ) {
        KillPopulation( ProfessionType.None, Count, CanKillLastPopulation, CanReduceInfectedAndAFACounts, CanKillMinorities, FromExternalSource );
    }

    /// <summary>
    /// Handles depopulation in a slightly more elegant way: Has parameters that you can use for different ways to
    /// setup population loss, including what can be killed, if the last resident can be
    /// </summary>
    /// <param name="ForceTargetType"></param>
    /// <param name="Count"></param>
    /// <param name="CanKillLastPopulation"></param>
    /// <param name="CanReduceInfectedAndAFACounts"></param>
    /// <param name="CanKillMinorities"></param>
    /// <param name="FromExternalSource"></param>
    public void KillPopulation( ProfessionType ForceTargetType, int Count, bool CanKillLastPopulation, bool CanReduceInfectedAndAFACounts, bool CanKillMinorities, bool FromExternalSource ) {
        // Invincibility only blocks outside sources.
        if (FromExternalSource && GetIsInvincible())
            return;

        for ( int Number = 0; Number < Count; Number++ ) {
            int currentPopulation = GetTotalPopulation( false );
            int currentMinorityPopulation = GetTotalMinorityPopulation();

            // A minority is picked when that is allowed and no profession is forced. This happens
            // either when one resident or none remains while minorities exist, or when a draw over
            // everyone falls below the minority count.
            bool killMinorityInstead = CanKillMinorities && ForceTargetType == ProfessionType.None && ( ( currentPopulation <= 1 && currentMinorityPopulation > 0 )
                 || Configuration.PermanentRandom.Next( 0, currentMinorityPopulation + currentPopulation ) < currentMinorityPopulation );

            //Start us out with killing minorities instead of residents
            if ( killMinorityInstead ) {
                // Minority deaths ignore CanKillLastPopulation.
                tempStatic_eligibleMinorityTypes.Clear();

                tempStatic_eligibleRaces.Clear();
                for ( RaceType race = RaceType.Acutian; race < RaceType.Length; race++ ) {
                    if ( GetTotalMinorityPopulation( race ) <= 0 )
                        continue;
                    tempStatic_eligibleRaces.Add( race );
                }
                //if no races, just bail
                if ( tempStatic_eligibleRaces.Count > 0 ) {
                    RaceType raceToKill = tempStatic_eligibleRaces[Configuration.PermanentRandom.Next( 0, tempStatic_eligibleRaces.Count )];
                    for ( MinorityPopulationType type = MinorityPopulationType.Expatriate; type < MinorityPopulationType.Length; type++ ) {
                        if ( GetTotalMinorityPopulation( raceToKill, type ) <= 0 )
                            continue;
                        tempStatic_eligibleMinorityTypes.Add( type );
                    }

                    //again, don't crash, just bail
                    if ( tempStatic_eligibleMinorityTypes.Count > 0 ) {
                        MinorityPopulationType minorityTargetType = tempStatic_eligibleMinorityTypes[Configuration.PermanentRandom.Next( 0, tempStatic_eligibleMinorityTypes.Count )];

                        MinorityPopulation[raceToKill][minorityTargetType]--;
                    }
                }
            } else { //otherwise, we do resident stuff instead
                int totalNow = currentPopulation;
                // A break here ends the whole loop, so any remaining Count is dropped. The breaks
                // below work the same way.
                if ( totalNow <= 0 )
                    break; //prevent a global loop and crash

                if ( !CanKillLastPopulation && totalNow <= 1 )
                    break; //prevent killing the last resident if CanKillLastPopulation is false

                tempStatic_eligibleProfessions.Clear();
                // The loop starts at Children, so the None slot is never chosen.
                for ( ProfessionType i = ProfessionType.Children; i < ProfessionType.Length; i++ ) {
                    if ( Population[i] <= 0 ) //If we don't have any of this type anyway
                        continue;
                    if ( ForceTargetType != ProfessionType.None && ForceTargetType != i ) //only the forced profession is eligible when one is given
                        continue;
                    tempStatic_eligibleProfessions.Add( i );
                }
                //if no eligible types, just bail - to prevent infinite looping.  The only time that
                //should occur is if the target profession is empty, and the last person is in place and
                //allowed to die.  But let's be defensive anyway.
                if ( tempStatic_eligibleProfessions.Count <= 0 )
                    break;

                //Now for killing the infected and the dissenters
                if ( CanReduceInfectedAndAFACounts ) {
                    // These counts drop on top of the resident killed below, so one step can lower
                    // an AFA count, the infected count and a profession together.
                    if ( Stockpile[StockpileItemType.AntiFederationInsurgents] >= 1 || Stockpile[StockpileItemType.AntiFederationDemonstrators] >= 1 ) {
                        // currentPopulation is at least 1 here, so this never divides by zero; 10
                        // dissenters among 40 gives 0.25.
                        float afaChance = ( Stockpile[StockpileItemType.AntiFederationDemonstrators] + Stockpile[StockpileItemType.AntiFederationInsurgents] ) / currentPopulation;
                        if ( Configuration.PermanentRandom.NextFloat( 0, 1 ) < afaChance ) { //this one has a specific chance to kill AFAs
                            // An insurgent goes when demonstrators are under 1. When both are at
                            // least 1, a coin flip decides.
                            if ( Stockpile[StockpileItemType.AntiFederationDemonstrators] < 1 || ( Stockpile[StockpileItemType.AntiFederationInsurgents] >= 1 && Configuration.PermanentRandom.NextBool() ) ) {
                                Stockpile[StockpileItemType.AntiFederationInsurgents] -= 1;
                            } else {
                                Stockpile[StockpileItemType.AntiFederationDemonstrators] -= 1;
                            }
                        }

                    }
                    if ( Stockpile[StockpileItemType.InfectedPopulation] >= 1 ) {
                        //the chance to kill the infected scales with their share of the population
                        float infectionChance = Stockpile[StockpileItemType.InfectedPopulation] / currentPopulation;
                        // Under quarantine the chance is at least one half, so 10 infected among
                        // 40 rises from 0.25 to 0.5.
                        if ( GetHasQuarantineInEffect() && infectionChance < 0.5f )
                            infectionChance = 0.5f;
                        if ( Configuration.PermanentRandom.NextFloat( 0, 1 ) < infectionChance ) {//this one has a specific chance to kill infected
                            Stockpile[StockpileItemType.InfectedPopulation] -= 1;
                        }
                    }
                }

                //pick from list of only the eligible types
                ProfessionType typeToKill = tempStatic_eligibleProfessions[Configuration.PermanentRandom.Next( 0, tempStatic_eligibleProfessions.Count )];
                Population[typeToKill]--;
            }
        }
    }
}
