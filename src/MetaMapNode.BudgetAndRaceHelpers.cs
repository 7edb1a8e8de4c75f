/*
 * Extends the map node with rules it runs for itself. It rates how urgently each budget category
 * should be funded and carries out Acutian industry and CEO turnover. It replaces dead Burlust
 * warlords and turns prisoner escapes and deaths into attitude shifts between races. It also sets
 * movement and rendering state (destination offsets, effective radius, movement particles, debug
 * circles), manages its defense armadas and their power totals, and counts the armadas and nodes
 * drawn into combat with it. Most methods read World.Instance and the node's own collections; the
 * Acutian methods reuse scratch collections that they clear before each use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
public partial class MetaMapNode
{
    #region PlanetaryBudgetPriority HelperGetBudgetPriority
    /// <summary>
    /// Rates one budget category as None, Low, Normal or High for this node, checking rules in
    /// order so the first match wins. War (attacking or under attack) raises the armada and
    /// transport categories to High but lowers land expansion to Low. The armada categories also go
    /// High when any other race's scariness score toward the owner reaches 100. Unlisted categories
    /// are Normal.
    /// </summary>
    private PlanetaryBudgetPriority HelperGetBudgetPriority( PlanetaryBudgetCategory Category, RaceState raceData )
    {
        switch ( Category )
        {
            case PlanetaryBudgetCategory.ArmadaImprovement:
            {
                if ( !Owner.State.IsSpacefaring )
                    return PlanetaryBudgetPriority.None;
                if ( this.GetTotalBaseDefensiveArmadaPower() < 200 ) //dont try to upgrade at all if the whole thing is pretty weak, still need to spend money on getting to max armadas
                    return PlanetaryBudgetPriority.None;
                if ( raceData.GetIsAttackingAny() )
                    return PlanetaryBudgetPriority.High;
                if ( raceData.GetIsUnderAttack() )
                    return PlanetaryBudgetPriority.High;

                // Any race of a different type than the owner whose scariness toward the owner is
                // 100 or more is enough for High; races below 100 and the owner's own type are
                // skipped.
                for ( int raceI = 0; raceI < World.Instance.Races.Count; raceI++ )
                {
                    RaceState state = World.Instance.Races[raceI];
                    if ( state.TypeData.Type == Owner.Type ) continue;
                    if ( state.GetScarinessScore( Owner.State ) < 100 ) continue;
                    return PlanetaryBudgetPriority.High;
                }

                // Finds the largest total base armada power among the other races visited,
                // skipping raceData itself; this is the benchmark for whether this race is already
                // ahead.
                int highestShipCount = 0;
                World.Instance.DoForRacesMeeting( null, delegate ( RaceState race )
                {
                    if ( race == raceData ) return;
                    int power = race.GetTotalBaseArmadaPower();
                    if ( highestShipCount < power )
                        highestShipCount = power;
                } );

                // For these three race types the benchmark is raised by half with integer math, so
                // a rival power of 7 becomes 21 / 2 = 10, which makes Low harder to reach.
                if ( raceData.TypeData.Type == RaceType.Burlust ||
                    raceData.TypeData.Type == RaceType.Acutian ||
                    raceData.TypeData.Type == RaceType.Skylaxian
                     ) // lgacy problem stuff
                    highestShipCount = highestShipCount * 3 / 2;

                // Only strictly exceeding the strongest rival drops to Low; a tie stays Normal.
                if ( raceData.GetTotalBaseArmadaPower() > highestShipCount )
                    return PlanetaryBudgetPriority.Low;

                return PlanetaryBudgetPriority.Normal;
            }
            case PlanetaryBudgetCategory.ArmadaConstruction:
            {
                if ( !Owner.State.IsSpacefaring )
                    return PlanetaryBudgetPriority.None;

                // Either the race-wide armada total or this node's own defense armada count being
                // short is enough to force High.
                if ( raceData.GetTotalArmadas() < 8
                    || DefenseArmadas.Count < 3 ) 
                    //dont let them colapse the whole way by not trying to grow in a crisis, we should always TRY to let them rebuild somewhat, or else they end up being dependent on outside help. Note that this only really exists for more base player designs
                    return PlanetaryBudgetPriority.High;
                if ( raceData.GetIsAttackingAny() )
                    return PlanetaryBudgetPriority.High;
                if ( raceData.GetIsUnderAttack() )
                    return PlanetaryBudgetPriority.High;

                for ( int raceI = 0; raceI < World.Instance.Races.Count; raceI++ )
                {
                    RaceState state = World.Instance.Races[raceI];
                    if ( state.TypeData.Type == Owner.Type ) continue;
                    if ( state.GetScarinessScore( Owner.State ) < 100 ) continue;
                    return PlanetaryBudgetPriority.High;
                }


                // Unlike armada improvement, this compares flotilla counts rather than power, and
                // it also sums them to get an average over the living rivals counted.
                int highestShipCount = 0;
                int totalShipCount = 0;
                int raceCount = 0;
                World.Instance.DoForRacesMeeting( null, delegate ( RaceState race )
                {
                    if ( race == raceData ) return;
                    if ( !race.GetIsStillAlive() ) return; // This caused people to think they didn't go at full priority for armadas because races like the Tywrokh are expanding faster than they are, but really the races they were comparing themselves to were dead a while ago
                    int flotillas = race.GetTotalArmadaFlotillas();
                    if ( highestShipCount < flotillas )
                        highestShipCount = flotillas;
                    totalShipCount += flotillas;
                    raceCount += 1;
                } );

                // The benchmark is raised by half here too, but for a different set of three race
                // types than in the improvement case.
                if ( raceData.TypeData.Type == RaceType.Burlust ||
                    raceData.TypeData.Type == RaceType.Thoraxian ||
                    raceData.TypeData.Type == RaceType.Boarine
                     ) // lgacy problem stuff
                    highestShipCount = highestShipCount * 3 / 2;


                // Example: rivals with 4, 6 and 15 flotillas give highest 15, total 25 and count
                // 3; for a Thoraxian the highest becomes 22. With 7 own flotillas, 7 is not above
                // 22, so the average check runs next.
                if ( raceData.GetTotalArmadaFlotillas() > highestShipCount )
                    return PlanetaryBudgetPriority.Low;

                // The raceCount guard avoids dividing by zero when no living rival was found. The
                // average uses integer division, so 25 / 3 = 8, and 7 flotillas gives High.
                if ( raceCount > 0 )
                {
                    int averageShipCount = totalShipCount / raceCount;
                    if ( raceData.GetTotalArmadaFlotillas() < averageShipCount )
                        return PlanetaryBudgetPriority.High;
                }

                return PlanetaryBudgetPriority.Normal;
            }
            case PlanetaryBudgetCategory.PersonnelTransportConstruction:
            {
                if ( raceData.GetIsPacifist() )
                    return PlanetaryBudgetPriority.None;
                if ( raceData.GetIsAttackingAny() )
                    return PlanetaryBudgetPriority.High;
                if ( raceData.GetIsUnderAttack() )
                    return PlanetaryBudgetPriority.High;

                // Once the transports in stock cover every ground soldier, the category is
                // switched off. This check comes after the war rules, so a race at war still gets
                // High.
                if ( this.Stockpile[StockpileItemType.PersonnelTransports] >= this.Population[ProfessionType.GroundSoldiers] )
                    return PlanetaryBudgetPriority.None;
                // Races that are not yet spacefaring still build transports, but only at Low.
                if ( !Owner.State.IsSpacefaring )
                    return PlanetaryBudgetPriority.Low;

                return PlanetaryBudgetPriority.Normal;
            }
            case PlanetaryBudgetCategory.UsableLandAreaExpansion:
            {
                    // defaults to none if no unusable land around
                if (this.UnusableLandArea <= 0)
                    return PlanetaryBudgetPriority.None;
                if ( raceData.GetIsAttackingAny() )
                    return PlanetaryBudgetPriority.Low;
                if ( raceData.GetIsUnderAttack() )
                    return PlanetaryBudgetPriority.Low;
                // Population is compared with the equilibrium population. Above half of it (60
                // against 100, since 120 > 100) the node wants more land, unless the race is in
                // internal war. Below a tenth of it (9 against 100, since 90 < 100) it wants
                // little.
                if ( raceData.CurrentState != RaceStatus.InternalWar && this.GetTotalPopulation(true) * 2 > this.GetEquilibriumPopulation() )
                    return PlanetaryBudgetPriority.High;
                if ( this.GetTotalPopulation(true) * 10 < this.GetEquilibriumPopulation() )
                    return PlanetaryBudgetPriority.Low;
                return PlanetaryBudgetPriority.Normal;
            }
            case PlanetaryBudgetCategory.BuildingConstruction:
            {
                bool hadAtLeastOneValidBuilding = false;
                BuildingPriority highestPriority = BuildingPriority.None;
                // Walks every building type from SolarShield through SpyCouncil, keeping only
                // those valid for this node and tracking the highest priority among them.
                for (NodeBuildingType i2 = NodeBuildingType.SolarShield; i2 <= NodeBuildingType.SpyCouncil; i2++)
                {
                    if (!i2.GetData().GetIsValidFor(this, true, false))
                        continue;
                    hadAtLeastOneValidBuilding = true;
                    if (highestPriority < i2.GetData().Priority)
                        highestPriority = i2.GetData().Priority;
                }
                // With no buildable type there is nothing to spend on, so the category is None
                // before any other rule is checked.
                if (!hadAtLeastOneValidBuilding)
                    return PlanetaryBudgetPriority.None;
                if (highestPriority >= BuildingPriority.Crucial)
                    return PlanetaryBudgetPriority.High;

                // This is REFUSING to build buildings for AI races until 
                //   we are spacefaring, and that means that everything just collapses
                //   so not going to do that until/if we make them only build buildings
                //   if they have money or are done with higher prio stuff.
                if (!Owner.State.IsSpacefaring)
                    return PlanetaryBudgetPriority.High;

                return PlanetaryBudgetPriority.Normal;
            }
            default:
            {
                return PlanetaryBudgetPriority.Normal;
            }
        }
    }
    #endregion
    /// <summary>
    /// Callback shapes for node filters, per-node actions and trade route visits; the route
    /// callback returns a ProcessorDelegateReturnType.
    /// </summary>
    public delegate bool EvaluatorDelegate(MetaMapNode Item);
    public delegate void ProcessorDelegate( MetaMapNode Item );
    public delegate ProcessorDelegateReturnType TradeRouteProcessorDelegate( TradeRoute Route, MetaMapNode OtherPlanet, PlanetRawResourceType IncomingResource, PlanetRawResourceType OutgoingResource );

    /// <summary>
    /// A node counts as invincible while it has at least one BoarineIsolationShield building.
    /// </summary>
    public bool GetIsInvincible()
    {
        return Buildings[NodeBuildingType.BoarineIsolationShield] > 0;
    }

    /// <summary>
    /// Sums AcutianIndustryBenefit times the number built for each building type tied to the given
    /// industry; a type with benefit 5 and 3 built adds 15.
    /// </summary>
    public int GetAcutianIndustryValue( AcutianIndustryType Type )
    {
        int result = 0;
        for ( NodeBuildingType i = NodeBuildingType.SolarShield; i <= NodeBuildingType.SpyCouncil; i++ )
        {
            NodeBuildingTypeData data = i.GetData();
            if ( data.RelatedAcutianIndustry != Type ) continue;

            result += data.AcutianIndustryBenefit * Buildings[i];
        }

        return result;

    }
    /// <summary>
    /// Gives the node three extra buildings. Three different industries are drawn without
    /// replacement from an equally weighted bag. For each, one building type tied to that industry
    /// is drawn and its count raised by one. The building bag is cleared and refilled per chosen
    /// industry, so only that industry's types can be drawn.
    /// </summary>
    public void DoAcutianTakeoverLogic()
    {
        tempStatic_DoAcutianTakeoverLogic_Industries.Clear();
        for ( AcutianIndustryType i = AcutianIndustryType.Transportation; i <= AcutianIndustryType.Acutians; i++ )
            tempStatic_DoAcutianTakeoverLogic_Industries.AddItem( i, 1 );
        for ( int i = 0; i < 3; i++ )
        {
            AcutianIndustryType chosenIndustry = tempStatic_DoAcutianTakeoverLogic_Industries.PickRandomItemAndDoNotReplace( Configuration.PermanentRandom );

            tempStatic_DoAcutianTakeoverLogic_Buildings.Clear();
            for ( NodeBuildingType j = NodeBuildingType.SolarShield; j <= NodeBuildingType.SpyCouncil; j++  )
            {
                if ( j.GetData().RelatedAcutianIndustry != chosenIndustry )
                    continue;

                tempStatic_DoAcutianTakeoverLogic_Buildings.AddItem( j, 1 );
            }

            NodeBuildingType chosenBuilding = tempStatic_DoAcutianTakeoverLogic_Buildings.PickRandomItemAndDoNotReplace( Configuration.PermanentRandom );
            Buildings[chosenBuilding]++;
        }
    }
    /// <summary>
    /// Ranks industries by GetAcutianIndustryValue, highest first, and keeps CEOs only for the top
    /// three. CEOs of lower-ranked industries are killed and removed, and any top-three industry
    /// without a CEO gets a newly created Acutian. The countdown to the next quorum is then reset
    /// to a random value between 70 and 120 months.
    /// </summary>
    public void DoAcutianIndustryQuorum()
    {
        tempStatic_DoAcutianIndustryQuorum.Clear();
        for ( AcutianIndustryType i = AcutianIndustryType.Transportation; i <= AcutianIndustryType.Acutians; i++ )
            tempStatic_DoAcutianIndustryQuorum.Add( i );

        // The comparer puts Right before Left to sort in descending order; both values are
        // recomputed on every comparison.
        tempStatic_DoAcutianIndustryQuorum.Sort( delegate( AcutianIndustryType Left, AcutianIndustryType Right )
        {
            return GetAcutianIndustryValue( Right ).CompareTo( GetAcutianIndustryValue( Left ) );
        } );

        for ( int i = 0; i < AcutianCEOs.Count; i++ )
        {
            Alien ceo = AcutianCEOs[i];
            if ( !tempStatic_DoAcutianIndustryQuorum.Contains( ceo.AcutianCEOIndustry ) ||
                 tempStatic_DoAcutianIndustryQuorum.IndexOf( ceo.AcutianCEOIndustry ) > 2 )
            {
                ceo.EnsureIsDead();
                // The index is stepped back after RemoveAt so the element shifted into this slot
                // is not skipped.
                AcutianCEOs.RemoveAt( i-- );
            }
        }

        // Indexes 0 to 2 are the three highest-valued industries after the sort; an industry
        // already served by a surviving CEO is left alone.
        for ( int i = 0; i < 3; i++ )
        {
            AcutianIndustryType industry = tempStatic_DoAcutianIndustryQuorum[i];
            if ( GetHasAcutianCEOForIndustry( industry ) )
                continue;

            Alien alien = Alien.CreateNewOnServerOnly( RaceType.Acutian, this );
            alien.AcutianCEOIndustry = industry;
            AcutianCEOs.Add( alien );
        }

        MonthsUntilNextAcutianIndustryQuorum = Configuration.PermanentRandom.NextInclus( 70, 120 );
    }

    /// <summary>
    /// Returns the first warlord flagged as prime, or null when none is.
    /// </summary>
    public Alien GetPrimeBurlustWarlord()
    {
        for ( int i = 0; i < BurlustWarlords.Count; i++ )
        {
            if ( BurlustWarlords[i].BurlustIsPrimeWarlord )
                return BurlustWarlords[i];
        }

        return null;
    }
    public Alien GetFirstNonPrimeBurlustWarlord()
    {
        for ( int i = 0; i < BurlustWarlords.Count; i++ )
        {
            if ( !BurlustWarlords[i].BurlustIsPrimeWarlord )
                return BurlustWarlords[i];
        }

        return null;
    }
    /// <summary>
    /// Returns the second non-prime warlord in list order, or null when fewer than two exist.
    /// </summary>
    public Alien GetSecondNonPrimeBurlustWarlord()
    {
        bool foundFirst = false;
        for ( int i = 0; i < BurlustWarlords.Count; i++ )
        {
            if ( !BurlustWarlords[i].BurlustIsPrimeWarlord )
            {
                if ( foundFirst )
                    return BurlustWarlords[i];
                else
                    foundFirst = true;
            }
        }

        return null;
    }

    public bool GetHasAcutianCEOForIndustry( AcutianIndustryType Type )
    {
        for ( int i = 0; i < this.AcutianCEOs.Count; i++ )
        {
            if ( this.AcutianCEOs[i].AcutianCEOIndustry == Type )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Records the death as a consequence on Contract every time, but changes state only when
    /// DoPredictionOnly is false. A warlord still in the list is replaced by a newly created
    /// Burlust warlord. The world's DeadBurlustWarlordsFactor falls by 2 for an assassination or
    /// rises by 1 for a duel. The warlord is marked dead even if it was not in the list.
    /// </summary>
    public void DoBurlustWarlordDeathLogic( Alien Warlord, bool WasAssassination, bool WasDuel, bool DoPredictionOnly )
    {
        Contract.AddConsequence( ConsequenceType.AlienDied, Warlord.Name );
        if ( !DoPredictionOnly )
        {
            if ( this.BurlustWarlords.Contains( Warlord ) )
            {
                this.BurlustWarlords.Remove( Warlord );
                bool hadToAutoAppointPrime = false;

                // The prime flag goes to a random survivor before the replacement is created, so
                // the replacement becomes prime only when no one else was left to take it.
                if ( Warlord.BurlustIsPrimeWarlord )
                {
                    if ( this.BurlustWarlords.Count > 0 )
                        this.BurlustWarlords[Configuration.PermanentRandom.Next( 0, this.BurlustWarlords.Count )].BurlustIsPrimeWarlord = true;
                    else
                        hadToAutoAppointPrime = true;
                }

                Alien newWarlord = Alien.CreateNewOnServerOnly( RaceType.Burlust, this );
                if ( hadToAutoAppointPrime )
                    newWarlord.BurlustIsPrimeWarlord = true;
                this.BurlustWarlords.Add( newWarlord );

                if ( WasAssassination )
                    World.Instance.DeadBurlustWarlordsFactor -= 2;
                else if ( WasDuel )
                    World.Instance.DeadBurlustWarlordsFactor++;
            }
            Warlord.EnsureIsDead();
        }
    }

    /// <summary>
    /// Moves one prisoner of the given race to the escaped count, doing nothing when there are
    /// none. The owner's attitude toward that race shifts by 1: Burlust owners are impressed, all
    /// others annoyed.
    /// </summary>
    public void DoOnePOWEscape( RaceType Race )
    {
        if ( this.MinorityPopulation[Race][MinorityPopulationType.Prisoner] <= 0 ) return;

        this.MinorityPopulation[Race][MinorityPopulationType.Prisoner]--;
        this.MinorityPopulation[Race][MinorityPopulationType.POWEscaped]++;

        if ( this.Owner.Type == RaceType.Burlust )
            this.Owner.State.ShiftAttitude( Race, AttitudeFactorType.ImpressedByEscapingPOWs, 1, false );
        else
            this.Owner.State.ShiftAttitude( Race, AttitudeFactorType.AnnoyedAtEscapingPOWs, 1, false );
    }
    /// <summary>
    /// Removes one prisoner of the given race, doing nothing when there are none; only a prisoner
    /// of a race other than the owner's triggers attitude shifts toward the owner.
    /// </summary>
    public void DoOnePOWDeath( RaceType Race )
    {
        if ( this.MinorityPopulation[Race][MinorityPopulationType.Prisoner] <= 0 ) return;

        this.MinorityPopulation[Race][MinorityPopulationType.Prisoner]--;

        // The prisoner's race grows angry. Andor and Skylaxian grow disgusted unless the owner is
        // Andor, Peltian or Skylaxian, and each skips this when the prisoner is of its own race.
        // Burlust is impressed unless it is the owner or the prisoner's race.
        if ( Race != this.Owner.Type )
        {
            Race.GetData().State.ShiftAttitude( this.Owner.Type, AttitudeFactorType.AngryAtPOWDeaths, 1, false );
            switch ( this.Owner.Type )
            {
                case RaceType.Andor:
                case RaceType.Peltian:
                case RaceType.Skylaxian:
                    break;
                default:
                {
                    if ( Race != RaceType.Andor )
                        RaceType.Andor.GetData().State.ShiftAttitude( this.Owner.Type, AttitudeFactorType.DisgustedAtWarCrimes, 1, false );
                    if ( Race != RaceType.Skylaxian )
                        RaceType.Skylaxian.GetData().State.ShiftAttitude( this.Owner.Type, AttitudeFactorType.DisgustedAtWarCrimes, 1, false );
                    break;
                }
            }

            if ( this.Owner.Type != RaceType.Burlust && Race != RaceType.Burlust )
                RaceType.Burlust.GetData().State.ShiftAttitude( this.Owner.Type, AttitudeFactorType.ImpressedByWarCrimes, 1, false );
        }
    }

    /// <summary>
    /// Maps a political contract category to its warlord; any other category falls back to the
    /// prime warlord, and the result may be null.
    /// </summary>
    public Alien GetWarlordForCategory(ContractCategory Category)
    {
        Alien w;
        switch (Category)
        {
            case ContractCategory.Political_PrimeWarlord:
                w = GetPrimeBurlustWarlord();
                break;
            case ContractCategory.Political_FirstNonPrimeWarlord:
                w = GetFirstNonPrimeBurlustWarlord();
                break;
            case ContractCategory.Political_SecondNonPrimeWarlord:
                w = GetSecondNonPrimeBurlustWarlord();
                break;
            default:
                w = GetPrimeBurlustWarlord();
                break;
        }
        return w;
    }

    /// <summary>
    /// A missing warlord counts as zero leverage.
    /// </summary>
    public int GetLeverageForCategory(ContractCategory Category)
    {
        Alien w = GetWarlordForCategory(Category);
        return w == null ? 0 : w.Leverage;
    }

    public int GetEffectiveRadius()
    {
        //If there is a set destroyed NodeImage then use that
        //this check should take precedence as it will effect the graphics
        //and since we call this function for flotilla collisons when moving around
        //and this table dictates how large the met map collision is then it should
        //respect that image
        if ( this.TypeData.NonPlanetNodeImageType != NodeImageType.None )
            return NodeImageTypeExtensionMethods.GetData( this.TypeData.NonPlanetNodeImageType ).Radius;

        // After the type's image comes the override image, then the special image; a node with
        // none of the three has radius 0.
        if ( OverrideImageType != NodeImageType.None )
            return NodeImageTypeExtensionMethods.GetData( OverrideImageType ).Radius;

        if ( SpecialImageType != NodeImageType.None )
            return NodeImageTypeExtensionMethods.GetData( SpecialImageType ).Radius;

        return 0;
    }
    public void SetDestinationOffset(float X, float Y, bool IsFromKeyBind, bool IsFromMouse)
    {
        DestinationOffset.x = X;
        DestinationOffset.y = Y;
        LastDestinationOffsetFromKeyBind = IsFromKeyBind;
        LastDestinationOffsetFromMouse = IsFromMouse;
    }
    public void SetDestinationOffsetX(float X, bool IsFromKeyBind, bool IsFromMouse)
    {
        DestinationOffset.x = X;
        LastDestinationOffsetFromKeyBind = IsFromKeyBind;
        LastDestinationOffsetFromMouse = IsFromMouse;
    }
    public void SetDestinationOffsetY(float Y, bool IsFromKeyBind, bool IsFromMouse)
    {
        DestinationOffset.y = Y;
        LastDestinationOffsetFromKeyBind = IsFromKeyBind;
        LastDestinationOffsetFromMouse = IsFromMouse;
    }
    /// <summary>
    /// Setting the same destination again does nothing, so the current offset is kept. A new
    /// destination clears the offset and both input flags before a random offset is picked.
    /// </summary>
    public void SetDestination(MetaMapNode NewDestination)
    {
        if ( NewDestination == Destination )
            return;
        
        Destination = NewDestination;
        
        this.SetDestinationOffset(0, 0, false, false);
        this.PickRandomDestinationOffset();
    }

    /// <summary>
    /// Spawns the type's on-movement effects, if it has any. The frame's game delta time is added
    /// once to accumulatedOnMovementSeconds, and that accumulator is passed by reference to each
    /// profile in turn, so a change made by one profile is seen by the next.
    /// </summary>
    public void EmitOnMovementParticleEffects()
    {
        if ( TypeData.OnMovementNonSimEffectSpawningProfiles != null )
        {
            int offsetX = 0;
            SetHueVariables();
            float deltaTime = World.Instance.GetGameDeltaTime( true );
            accumulatedOnMovementSeconds += deltaTime;
            for ( int i = 0; i < TypeData.OnMovementNonSimEffectSpawningProfiles.Count; i++ )
            {
                NonSimEffectSpawningProfile profile = TypeData.OnMovementNonSimEffectSpawningProfiles[i];
                // Profiles that stay relative to the node get a point relative to it (offsetX is
                // always 0 here); the others get the node's world location rounded to whole units.
                if ( profile.ShouldStayRelativeToEntity )
                    profile.CreateEffect( null, ZenmevelPoint.Create( offsetX, 0 ), 0f, 0f, ref accumulatedOnMovementSeconds, true, useHSV, nextHueShift, deltaTime );
                else
                    profile.CreateEffect( null, ZenmevelPoint.Create( Mathf.RoundToInt( Location.x ) + offsetX, Mathf.RoundToInt( Location.y ) ), 0f, 0f, ref accumulatedOnMovementSeconds, false, useHSV, nextHueShift, deltaTime );
            }
        }
    }

    /// <summary>
    /// Adds ArmadaCount new pirate armadas to this node's defenders, each built by the world from
    /// the flotilla and power values.
    /// </summary>
    public void PopulateAsPirateEsqueFleet( int ArmadaCount, int ForcePower, int ForceFlotillas )
    {
        for ( int i = 0; i < ArmadaCount; i++)
        {
            this.AddDefenseArmada( World.Instance.CreateNewPirateArmada( ForceFlotillas, ForcePower ) );
        }
    }

    /// <summary>
    /// Appends one sample per RCI bar type from Economic through Military; destroyed planets log
    /// -100 instead of a real value.
    /// </summary>
    public void RecordHistoricalData()
    {
        for (RCIBarType i = RCIBarType.Economic; i <= RCIBarType.Military; i++)
        {
            if ( this.TypeData.IsDestroyedPlanet )
            {
                this.HistoricalRCIData[i].Add( HistoricalDataPoint.Create( -100 ) );
            } else
            {
                this.HistoricalRCIData[i].Add( HistoricalDataPoint.Create( this.GetRCIValue( i ) ) );
            }

            // Each history is capped at 3000 samples, dropping the oldest first.
            while ( this.HistoricalRCIData[i].Count > 3000 )
            {
                this.HistoricalRCIData[i].RemoveAt( 0 );
            }
        }
    }

    /// <summary>
    /// The list never holds the same armada twice, but ParentNode is set either way, so re-adding
    /// an armada that is already present still points it at this node.
    /// </summary>
    public void AddDefenseArmada(Armada NewDefenseArmadas)
    {
        if ( !this.DefenseArmadas.Contains( NewDefenseArmadas ) )
        {
            this.DefenseArmadas.Add( NewDefenseArmadas );
        }
        NewDefenseArmadas.ParentNode = this;
    }

    public void AddDefenseShipRange( List<Armada> NewDefenseArmadas )
    {
        for ( int i = 0; i < NewDefenseArmadas.Count; i++ )
        {
            this.AddDefenseArmada( NewDefenseArmadas[i] );
        }
    }

    /// <summary>
    /// True everywhere while the world is in GhostMode, whatever the stored flag says.
    /// </summary>
    public bool HasPlayerInformant
    {
        get { return this._hasPlayerInformant || World.Instance.GhostMode; }
    }

    public void DebugRenderCollisionRanges( UnityRenderer R )
    {
        int range = 1;

        // Non-dockable nodes draw a circle of radius 1.
        if ( TypeData.IsDockableNode )
            range = GetEffectiveRadius();
        Helper_DrawDebugCollisionCircle( R, range, ColorMath.LightBlue );
    }

    private void Helper_DrawDebugCollisionCircle( UnityRenderer R, int Radius, Color color )
    {
        // The image scale is Radius / 150, so a radius of 75 gives 0.5; it is then multiplied by
        // the camera zoom.
        float renderScale = Radius / 150f;

        renderScale *= Game.Instance.Zoom;
        ZenmevelPoint spot = Game.Instance.PointToCursor( Location.ToZenmevelPoint() );

        R.DrawImageScaled( Circle.Circle150.Image, spot.X , spot.Y, color, ShaderType.Normal, Circle.RotationDegreesFloatNonSim , 0, renderScale, DrawFrom.CenterScreen, DrawLayer.MetaMapNodeOverlayDataUnsorted );
    }

    /// <summary>
    /// Returns the stored percentage for the category, replaced in a crisis, then scaled down by
    /// 10% for each active BudgetEffectiveness_Penalty_10 modifier.
    /// </summary>
    public float GetEffectiveBudgetPercentage( PlanetaryBudgetCategory Category )
    {
        float baseV = this.BudgetPercentages[Category];

        //if we are under overwhelming attack or don't have more than the minimum defensive armadas, only focus on armadas and NOT on buildings
        if ( this.WasUnderOverwhelmingAttackOnLastCheck ||
             this.DefenseArmadas.Count <= this.Owner.MinimumDefensiveArmadas )
        {
            // In a crisis the armada categories get 1 and all others get 0, whatever the stored
            // percentages were.
            switch ( Category )
            {
                case PlanetaryBudgetCategory.ArmadaImprovement:
                case PlanetaryBudgetCategory.ArmadaConstruction:
                    baseV = 1;
                    break;
                default:
                    baseV = 0;
                    break;
            }
        }

        // Penalties compound: a base of 0.5 with two penalty modifiers gives 0.5 * 0.9 * 0.9 =
        // 0.405.
        float mod = 1f;
        int penaltyCount = this.GetCountOfActiveModifiersOfType( MetagameModifierType.BudgetEffectiveness_Penalty_10 );
        for ( int i = 0; i < penaltyCount; i++ )
            mod *= 0.9f;

        return baseV * mod;
    }

    public int GetCountOfActiveModifiersOfType(MetagameModifierType Type)
    {
        int result = 0;
        for ( int i = 0; i < this.Modifiers.Count; i++ )
        {
            MetagameModifier test = this.Modifiers[i];
            if ( test.Modifier != Type )
                continue;
            result++;
        }
        return result;
    }

    /// <summary>
    /// Sums BasePowerLevel over the defense armadas; the armada improvement rule compares this
    /// total with 200.
    /// </summary>
    public int GetTotalBaseDefensiveArmadaPower()
    {
        int result = 0;
        for (int i = 0; i < this.DefenseArmadas.Count; i++)
            result += this.DefenseArmadas[i].BasePowerLevel;
        return result;
    }
    public int GetTotalEffectiveDefensiveArmadaPower()
    {
        int result = 0;
        for (int i = 0; i < this.DefenseArmadas.Count; i++)
            result += this.DefenseArmadas[i].GetEffectivePowerLevel();
        return result;
    }

    /// <summary>
    /// Returns the defense armada with the highest effective power that is not in the given list.
    /// On a tie the earlier one wins, and the result is null when every armada is excluded or there
    /// are none.
    /// </summary>
    public Armada GetStrongestDefenseArmadaNotIn( List<Armada> AlreadySeededList )
    {
        Armada result = null;
        for (int i = 0; i < this.DefenseArmadas.Count; i++)
        {
            Armada test = this.DefenseArmadas[i];
            if ( AlreadySeededList.Contains( test ) ) continue;
            if ( result != null && result.GetEffectivePowerLevel() >= test.GetEffectivePowerLevel() ) continue;
            
            result = test;
        }

        return result;
    }
    /// <summary>
    /// Returns the strongest among the given armada and this node's defenders. The given one is
    /// kept on ties and when the node has no defenders, so calls can be chained across nodes
    /// starting from null.
    /// </summary>
    public Armada GetStrongestDefenseArmadaIfStrongerThan( Armada StrongestArmadaSoFar )
    {
        for (int i = 0; i < this.DefenseArmadas.Count; i++)
        {
            Armada test = this.DefenseArmadas[i];
            if (StrongestArmadaSoFar != null && StrongestArmadaSoFar.GetEffectivePowerLevel() >= test.GetEffectivePowerLevel()) continue;

            StrongestArmadaSoFar = test;
        }

        return StrongestArmadaSoFar;
    }

    /// <summary>
    /// Kills up to Amount insurgents, clamped to the stockpiled count rounded down, with a negative
    /// stock treated as zero. A stock of 4.7 with an Amount of 10 kills 4. The same number is
    /// removed from the stockpile and from the population.
    /// </summary>
    public void KillInsurgents( int Amount )
    {
        int amount = Amount;
        int insurgents = Mathf.FloorToInt( this.Stockpile[StockpileItemType.AntiFederationInsurgents] );
        if ( insurgents < 0 )
            insurgents = 0;
        if ( amount > insurgents )
            amount = insurgents;

        this.Stockpile[StockpileItemType.AntiFederationInsurgents] -= amount;
        this.KillPopulation( amount, false, false, false, false );
    }

    /// <summary>
    /// Counts the defense armadas of every visited node that has scheduled an auto-resolve combat
    /// against this node. With the flag set, it also counts nodes docked here, skipping those whose
    /// owner must be friendly to this owner and those already destroyed. A node with combat
    /// scheduled here is counted without those checks.
    /// </summary>
    public int GetNumberOfArmadasAttackingMe(bool IncludeThoseJustDockingHereAndNotJustThoseSchedulingAnAutoResolve)
    {
        int result = 0;
        World.Instance.DoForNodesMeeting(null, delegate (MetaMapNode node)
        {
            if ( IncludeThoseJustDockingHereAndNotJustThoseSchedulingAnAutoResolve )
            {
                if ( node.ScheduledAutoResolveCombatWithNodeID != this.PrimaryKeyID )
                {
                    if ( node.Owner.State.GetMustBeFriendlyTowards( this.Owner.Type ) )
                        return;
                    if ( node.GetHasBeenDestroyed() )
                        return;
                    if ( node.GetNodeIsDockedAt(false,false) != this )
                        return;
                }
            }
            else if ( node.ScheduledAutoResolveCombatWithNodeID != this.PrimaryKeyID )
                return;

            result += node.DefenseArmadas.Count;
        });
        return result;
    }

    /// <summary>
    /// True when either node has scheduled an auto-resolve combat with the other, or when either is
    /// docked at the other.
    /// </summary>
    public bool GetShouldBePulledIntoCombatInvolving(MetaMapNode Other)
    {
        if ( this.ScheduledAutoResolveCombatWithNodeID == Other.PrimaryKeyID )
            return true;

        if ( Other.ScheduledAutoResolveCombatWithNodeID == this.PrimaryKeyID )
            return true;

        if ( Other.GetNodeIsDockedAt( false, false ) == this )
            return true;

        if (this.GetNodeIsDockedAt(false, false) == Other)
            return true;

        return false;
    }

    /// <summary>
    /// Sums the spy probes of every race type from Acutian through Tywrokh.
    /// </summary>
    public int GetTotalLocalSpyProbes()
    {
        int result = 0;
        for ( RaceType i = RaceType.Acutian; i <= RaceType.Tywrokh; i++ )
            result += this.SpyProbesByRace[i];
        return result;
    }
}
