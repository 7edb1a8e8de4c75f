/*
 * Runs the planet-side simulation for one map node: spy eligibility, defense armada growth,
 * flagship choice, ship build speed, RCI bars and trends, event endings, ground invasion,
 * surrender and takeover, birth and death rates, and per-step decoration updates. RCI values are
 * stored raw in RCIValues. GetRCIValue adds race and building bonuses on top, ShiftRCIValue
 * applies immunities and clamps, and SetRCIValue turns a target value into a shift. Methods with a
 * DoPredictionOnly flag still record a Contract consequence but leave node state alone.
 * DoGroundAttackAgainst and CheckForSurrender both end in DoActualPlanetTakeoverLogic, called on
 * the attacking node.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;
using UnityEngine;

using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public partial class MetaMapNode 
{
    /// <summary>
    /// Own race is never a valid target and Evuck can target anyone else. Other races can't spy on
    /// a shared non-neutral alliance. They need an attitude toward the owner below 0 if honorable,
    /// or below 50 otherwise; e.g. a non-honorable race at attitude 30 is allowed, since 30 &lt;
    /// 50.
    /// </summary>
    public bool GetIsValidSpyTarget( RaceType SpyingRace )
    {
        if ( SpyingRace == this.Owner.Type )
            return false;

        // Returning here means Evuck skip the alliance and attitude checks below.
        if ( SpyingRace == RaceType.Evuck )
            return true;
        
        RaceTypeData data = SpyingRace.GetData();
        if ( data.State.CurrentAlliance != AllianceType.Neutral && data.State.CurrentAlliance == this.Owner.State.CurrentAlliance )
            return false;

        int neededAttitude;
        if ( data.IsHonorable )
            neededAttitude = 0;
        else
            neededAttitude = 50;

        if ( SpyingRace.GetData().State.GetAttitude( this.Owner.Type ) >= neededAttitude )
            return false;
        
        return true;
    }
    
    /// <summary>
    /// Adds 1 power to one random defense armada whose base power is below the owner's average
    /// armada power plus 5. Example: total base power 120 over 10 armadas gives an average of 12
    /// (integer division) and a cap of 17, so armadas at 17 or more are passed over.
    /// </summary>
    private void DoArmadaImprovement()
    {
        int totalArmadaCount = this.Owner.State.GetTotalArmadas();
        // Guards the division below against an owner with no armadas.
        if ( totalArmadaCount <= 0 )
            return;
        int averageArmadaPower = this.Owner.State.GetTotalBaseArmadaPower() / totalArmadaCount;
        int maxAllowedForImprovement = averageArmadaPower + 5;

        List<Armada> eligibleForImprovement = new List<Armada>();
        for ( int i = 0; i < this.DefenseArmadas.Count; i++ )
        {
            Armada armada = this.DefenseArmadas[i];
            if ( armada.BasePowerLevel >= maxAllowedForImprovement )
                continue;
            
            eligibleForImprovement.Add( armada );
        }

        // Nothing happens when every local armada is already at or above the cap, or this node has
        // none.
        if ( eligibleForImprovement.Count <= 0 )
            return;

        Armada improveMe = eligibleForImprovement[Configuration.PermanentRandom.Next( 0, eligibleForImprovement.Count )];
        improveMe.AddPower( 1 );
        improveMe.DoConsistencyChecks();
    }

    /// <summary>
    /// Scans ship types in enum order from SpyProbe and returns the first flagship type that is
    /// tied to the owner's race and is neither player-only nor barred from random spawns. A race
    /// with no such type falls back to a random pick.
    /// </summary>
    private ShipType GetTypeForNewFlagship()
    {
        for ( ShipType type = ShipType.SpyProbe; type < ShipType.Length; type++ )
        {
            if ( !type.GetData().IsFlagshipType )
                continue;

            // Flagships with no race requirement are skipped, so they are never returned by the
            // loop and only the two fallback types can be chosen without a race match.
            if ( type.GetData().RequiresRaceType == RaceType.Generic_NoRace )
                continue;
            if ( type.GetData().RequiresRaceType != this.Owner.Type )
                continue;

            if ( type.GetData().CanOnlyBePlayerShip ||
                type.GetData().CanNeverBeChosenForRandomSpawns )
                continue;

            return type;
        }

        // Fallback: rolls below 70 give FlagshipModelX, all other rolls give FlagshipVelociter.
        int percent = Configuration.PermanentRandom.Next( 0, 100 );
        if ( percent < 70 )
            return ShipType.FlagshipModelX;
        else
            return ShipType.FlagshipVelociter;
    }
    /// <summary>
    /// Starts from the race multiplier, multiplies once per building instance, then halves once per
    /// active 50% production penalty. Example: race 1.0 with two buildings at 1.2 gives 1.44, and
    /// one penalty makes it 0.72.
    /// </summary>
    public float GetShipConstructionMultiplier()
    {
        float result = this.Owner.State.GetShipConstructionMultiplier();
        for ( NodeBuildingType type = NodeBuildingType.SolarShield; type < NodeBuildingType.Length; type++ )
        {
            // Skipping a multiplier of exactly 1 only saves work; multiplying by it would not
            // change the result.
            if ( type.GetData().ShipConstructionSpeedMultiplier == 1 )
                continue;
            
            for ( int i = 0; i < this.Buildings[type]; i++ )
            {
                result *= type.GetData().ShipConstructionSpeedMultiplier;
            }
        }

        float modifierMultiplier = 1.0f;
        int modifier_cache0 = GetCountOfActiveModifiersOfType( MetagameModifierType.ShipProductionSpeed_Penalty_50 );
        for ( int z = 0; z < modifier_cache0; z++ )
        {
            modifierMultiplier *= 0.5f;
        }

        result *= modifierMultiplier;

        return result;
    }

    /// <summary>
    /// When not predicting, stores the trending bar, its direction and a random 3 to 15 month
    /// duration. The consequence is added in both modes, so a prediction reports the same outcome
    /// as the real change.
    /// </summary>
    public void ImmediatelyChangeRCITrend( RCIBarType trendType, bool trendDirection, bool DoPredictionOnly )
    {
        if ( !DoPredictionOnly )
        {
            this.TrendingRCIValue = trendType;
            this.TrendingPositive = trendDirection;
            this.TrendRemainingMonths = Configuration.PermanentRandom.NextInclus( 3, 15 );
        }

        if ( trendDirection )
        {
            Contract.AddConsequence( ConsequenceType.ImmediatelyChangeRCITrend_Positive,
                this.Name, trendType.GetData().Name );
        }
        else
        {
            Contract.AddConsequence( ConsequenceType.ImmediatelyChangeRCITrend_Negative,
                this.Name, trendType.GetData().Name );
        }
    }

    /// <summary>
    /// True if any action logged by the owner's race has HaltsRCITrends; the delegate sets the
    /// captured flag, which is read after the scan.
    /// </summary>
    public bool GetHasTrendStopper()
    {
        bool foundTrendStopper = false;
        this.Owner.State.DoForActions( delegate( RaceAction action )
        {
            if ( action.TypeData.HaltsRCITrends )
                foundTrendStopper = true;
        } );

        return foundTrendStopper;
    }

    /// <summary>
    /// Does nothing without a current event. Otherwise it archives the event into PastEvents with
    /// the current solar month as its end date, clears it, and may start a world event-slot
    /// cooldown.
    /// </summary>
    public void EndCurrentEvent( bool FromNormalExpiration )
    {
        if ( this.CurrentEvent == null )
            return;

        // End logic runs while CurrentEvent is still set, so it can still read this node's event
        // before it is cleared.
        this.CurrentEvent.Type.GetData().DoEventEndLogic( this, FromNormalExpiration );
        this.CurrentEvent.EndingDate = World.Instance.SolarMonths;
        this.PastEvents.Add( this.CurrentEvent );
        this.CurrentEvent = null;

        int cooldownMonths =
            Configuration.PermanentRandom.NextInclus(
                World.Instance.DifficultyStrategic.EventSlotCooldownMin, 
                World.Instance.DifficultyStrategic.EventSlotCooldownMax );

        // A rolled cooldown of zero or less adds no cooldown entry, leaving the slot free at once.
        if ( 0 < cooldownMonths )
        {
            World.Instance.EventSlotCooldowns.Add( cooldownMonths );
        }
    }

    /// <summary>
    /// If there are no defense prospects available, this will return null.  Keep that in mind
    /// </summary>
    /// <returns></returns>
    public Armada GetRandomNonPlayerShipInOrbit()
    {
        // The candidate pool is this node's defense armadas plus those of every other
        // non-home-fleet node docked here; e.g. 3 local armadas and a docked node with 2 give 5
        // equally listed candidates.
        List<Armada> eligibleTargets = new List<Armada>();
        eligibleTargets.AddRange( this.DefenseArmadas ); //add this node's defense armadas

        // add any defense armadas of nodes that are docked to us
        World.Instance.DoForNodesMeeting( delegate( MetaMapNode node )
        {
            if ( node.GetNodeIsDockedAt(false, false) != this )
                return false;

            // This node's own armadas are already in the list, so excluding it keeps them from
            // being added twice.
            if ( node == this )
                return false;

            if ( node.TypeData.Type == MetaMapNodeType.HomeFleet )
                return false;

            return true;
        }, delegate( MetaMapNode node )
        {
            eligibleTargets.AddRange( node.DefenseArmadas );
        } );

        Armada result = null;
        // An empty pool leaves the result null, as the summary warns.
        if ( 0 < eligibleTargets.Count )
        {
            result = eligibleTargets[Configuration.PermanentRandom.Next( 0, eligibleTargets.Count )];
        }

        return result;
    }

    /// <summary>
    /// add an outside race to the population in this node.
    /// </summary>
    /// <param name="Race">Element index -> race type number of people</param>
    /// <param name="Minority">Element index -> minority causing issues for race</param>
    /// <param name="Amount"></param>
    private void AddMinorityPopulation( RaceType Race, MinorityPopulationType Minority, int Amount )
    {
        //in case for some reason this race doesn't exist here yet, make it
        if ( this.MinorityPopulation[Race] == null )
            this.MinorityPopulation[Race] = new ZenmevelEnumIndexedArray_MinorityPopulationType<int>( MinorityPopulationType.Length );

        // Amount is added as given, so a negative amount lowers the count.
        this.MinorityPopulation[Race][Minority] += Amount;
    }

    /// <summary>
    /// Returns false, changing nothing, when population is above the owner's surrender threshold or
    /// the attacker is Thoraxian. On surrender it logs the event for both races, turns the
    /// population into prisoners and revolutionaries, kills it, and hands the planet to the
    /// attacker.
    /// </summary>
    public bool CheckForSurrender( MetaMapNode Attacker )
    {
        int totalPop = GetTotalPopulation(false);
        if ( totalPop > this.Owner.SurrenderThreshold )
            return false;

        if ( Attacker.Owner.Type == RaceType.Thoraxian )
            return false; //Nothing will take prisoners

        RaceAction action = RaceAction.Create( this.Owner.State, RaceActionType.SurrenderedPlanet );
        action.TargetNode = this;
        action.RelatedRaceType = Attacker.Owner.Type;
        this.Owner.State.PassiveLogAction( action );

        action = RaceAction.Create( Attacker.Owner.State, RaceActionType.CapturedPlanet );
        action.TargetNode = this;
        action.RelatedRaceType = this.Owner.Type;
        Attacker.Owner.State.PassiveLogAction( action );

        // Between 75% and 90% of the population, rounded, become prisoners of war and the rest
        // revolutionaries; e.g. 200 people with a roll of 0.8 give 160 prisoners and 40
        // revolutionaries.
        int count90Percent = Mathf.RoundToInt( Configuration.PermanentRandom.NextFloat( 0.75f, 0.9f ) * totalPop );
        int count10Percent = totalPop - count90Percent;

        // Both groups are recorded under the defending race's own minority entry, before the main
        // population is removed.
        this.MinorityPopulation[this.Owner.Type][MinorityPopulationType.PrisonerOfWar] += count90Percent; //these are going to be prisoners now
        this.MinorityPopulation[this.Owner.Type][MinorityPopulationType.Revolutionaries] += count10Percent; //these are going to be insurgents now

        this.KillPopulation( totalPop, true, true, false, false ); //kill their population!
        
        // Called on the attacker, so the attacker node's ground soldiers become the new garrison.
        Attacker.DoActualPlanetTakeoverLogic( this );

        return true;
    }

    /// <summary>
    /// Runs one round of ground invasion from this node against Target and returns true only if
    /// Target's population reaches zero and the planet is taken. Transports and ground soldiers
    /// here are spent one-for-one as attacker casualties. Pod races trade them directly for kills;
    /// other races fight soldiers first, then civilians.
    /// </summary>
    private bool DoGroundAttackAgainst( MetaMapNode Target )
    {
        // An invincible target is left completely untouched, including its last-invasion date.
        if ( Target.GetIsInvincible() )
            return false;

        RaceState attackerState = this.Owner.State;
        RaceState targetState = Target.Owner.State;

        //in case the cache of attack transports wasn't accurate
        float transportCountHere = this.Stockpile[StockpileItemType.PersonnelTransports];
        if ( transportCountHere <= 0 )
            return false;


        // Stamped once the invasion proceeds, even if the round ends up killing nobody.
        Target.SolarDateOfLastGroundInvasion = World.Instance.SolarMonths;

        if ( transportCountHere < 1 )
            transportCountHere = 1;

        //be sure to not have too many
        if ( transportCountHere > this.Stockpile[StockpileItemType.PersonnelTransports] )
            transportCountHere = this.Stockpile[StockpileItemType.PersonnelTransports];

        // After these clamps the count equals the smaller of stockpiled transports and ground
        // soldiers; e.g. 12 transports with 8 soldiers fight as 8.
        if ( transportCountHere > this.Population[ProfessionType.GroundSoldiers] )
            transportCountHere = this.Population[ProfessionType.GroundSoldiers];

        // Pod attack: each whole transport kills one target inhabitant and is used up with one
        // soldier, so 7.6 transports kill 7. No defender resistance is computed in this branch.
        if ( this.Owner.UsesPodsAsDirectAttack )
        {
            //first strike, pod version
            int killThisManyCasualtiesNow = Mathf.FloorToInt( transportCountHere ); //Round to floor in our favor, for some reason
            Target.KillPopulation( killThisManyCasualtiesNow, true, true, true, true );

            //consumed!
            this.Stockpile[StockpileItemType.PersonnelTransports] -= killThisManyCasualtiesNow;

            //consumed this as well!
            this.Population[ProfessionType.GroundSoldiers] -= killThisManyCasualtiesNow;
        }
        else
        {
            //first strike
            int numberOfEngagingFleets = 1 + Target.GetCountOfAttackFleetsDockedHereFriendlyTo( attackerState.TypeData.Type );
            // The attacker counts as one engaging fleet, plus each of its race's attack fleets
            // docked at the target, capped at 5 in total.
            if ( numberOfEngagingFleets > 5 )
                numberOfEngagingFleets = 5;

            // The attacker's infected stockpile moves to the target only if it holds at least one
            // infected, the target has no disease or the same one, and the disease accepts the
            // target. The attacker is then cleared of the disease.
            if ( this.CurrentDisease != DiseaseType.None &&
                1 <= this.Stockpile[StockpileItemType.InfectedPopulation] )
            {
                if ( Target.CurrentDisease == DiseaseType.None ||
                    Target.CurrentDisease == this.CurrentDisease )
                {
                    if ( this.CurrentDisease.GetData().GetIsEligibleFor( Target, true ) )
                    {
                        Target.IncreaseInfectedCount( this.Stockpile[StockpileItemType.InfectedPopulation] );
                        this.Stockpile[StockpileItemType.InfectedPopulation] = 0;
                        this.CurrentDisease.GetData().DoDiseaseStartLogic( Target );
                        this.CurrentDisease = DiseaseType.None;
                    }
                }
            }

            //Move minorities into this invading force before suiciding them!
            int minorities = Target.GetTotalMinorityPopulation( this.Owner.Type );
            // The target's minorities of the attacker's race are zeroed on the target and join the
            // invaders for this round.
            if ( 0 < minorities )
            { 
                for ( MinorityPopulationType type = MinorityPopulationType.Expatriate; type < MinorityPopulationType.Length; type++ )
                {
                    Target.MinorityPopulation[this.Owner.Type][type] = 0;
                }
            }

            // The converts become permanent soldiers here. The matching transports are only lent
            // for this round and are taken back out of the stockpile at the end of this branch,
            // floored at zero.
            this.Population[ProfessionType.GroundSoldiers] += minorities;
            this.Stockpile[StockpileItemType.PersonnelTransports] += minorities;
            transportCountHere += minorities;
            
            //first strike
            float reverseOrderStrikePowerPerRound = numberOfEngagingFleets * GetGroundCombatMultiplier() / Target.GetGroundCombatMultiplier();    //cheap attacks, round 1
            // Strike power is fleets times attacker multiplier over defender multiplier. Soldiers
            // killed is the ceiling of power times transports, capped at the defenders present.
            // Example: 2 fleets at 1.5 against 1.0 give power 3, and 10 transports kill 30, capped
            // to 18 if only 18 defend.
            int offersAfterCalc = Mathf.CeilToInt( reverseOrderStrikePowerPerRound * transportCountHere );
            int groundSoldiersHere = Target.Population[ProfessionType.GroundSoldiers];
            if ( offersAfterCalc > groundSoldiersHere )
                offersAfterCalc = groundSoldiersHere;

            // Attacker losses are the transports needed to score those kills, floored and capped.
            // In the example 18 / 3 = 6 lost, so a small garrison costs the attacker fewer men.
            float leftoverForKills = offersAfterCalc / reverseOrderStrikePowerPerRound;
            if ( leftoverForKills > transportCountHere )
                leftoverForKills = transportCountHere;
            int casualtiesAttackerLosesNow = Mathf.FloorToInt( leftoverForKills );
            if ( casualtiesAttackerLosesNow < 0 )
                casualtiesAttackerLosesNow = 0; //in case of manual overflow from the incoming node

            //consumed!
            this.Stockpile[StockpileItemType.PersonnelTransports] -= casualtiesAttackerLosesNow;
            //consumed as well!
            this.Population[ProfessionType.GroundSoldiers] -= casualtiesAttackerLosesNow;

            // The survivors, 4 in the example, carry on into the civilian phase.
            transportCountHere -= casualtiesAttackerLosesNow;

            Target.Population[ProfessionType.GroundSoldiers] -= offersAfterCalc;

            // Kills and deaths are mirrored, so each side's kills equal the other side's deaths.
            attackerState.NumberOfGroundCombatKills += offersAfterCalc;
            attackerState.NumberOfGroundCombatDeaths += casualtiesAttackerLosesNow;
            targetState.NumberOfGroundCombatKills += casualtiesAttackerLosesNow;
            targetState.NumberOfGroundCombatDeaths += offersAfterCalc;

            //PART II: Now we get the civilians!
            float civilianPowerPerRound = 10 * numberOfEngagingFleets * GetGroundCombatMultiplier() / Target.GetGroundCombatMultiplier();     //expensive attacks, round 2
            // Civilian power is ten times the soldier power. In the example it is 30 per
            // transport, so 4 transports kill 120, capped at the target's population. Losses are
            // kills / 30 floored: 45 civilians cost floor(1.5) = 1 transport.
            int civiliansKilledOnTarget = Mathf.CeilToInt( civilianPowerPerRound * transportCountHere );
            int totalPopOfTarget = Target.GetTotalPopulation( true );
            if ( civiliansKilledOnTarget > totalPopOfTarget )
                civiliansKilledOnTarget = totalPopOfTarget;

            float leftoverForAttackerSelfKill = civiliansKilledOnTarget / civilianPowerPerRound;
            if ( leftoverForAttackerSelfKill > transportCountHere )
                leftoverForAttackerSelfKill = transportCountHere;
            int casualtiesBasedOnCivilianResistance = Mathf.FloorToInt( leftoverForAttackerSelfKill );
            if ( casualtiesBasedOnCivilianResistance < 0 )
                casualtiesBasedOnCivilianResistance = 0; //in case of manual overflow from the incoming node

            //consumed!
            this.Stockpile[StockpileItemType.PersonnelTransports] -= casualtiesBasedOnCivilianResistance;
            //consumed as well!
            this.Population[ProfessionType.GroundSoldiers] -= casualtiesBasedOnCivilianResistance;

            transportCountHere -= casualtiesBasedOnCivilianResistance;

            //PART 2B: Prisoners for the Thor'ax!
            Target.RemainingCiviliansLeftToKillBeforePOW += civiliansKilledOnTarget * this.Owner.PrisonerTakingRatio;
            // Prisoners build up fractionally as civilians killed times the attacker's
            // PrisonerTakingRatio. The whole part is taken each round and the fraction carries
            // over; e.g. a ratio of 0.25 with 45 killed gives 11 prisoners and 0.25 kept.
            int prisonersThisTurn = 0;
            if ( Target.RemainingCiviliansLeftToKillBeforePOW >= 1.0f )
            {
                prisonersThisTurn = Mathf.FloorToInt( Target.RemainingCiviliansLeftToKillBeforePOW );
            }
            Target.RemainingCiviliansLeftToKillBeforePOW -= prisonersThisTurn;

            Target.KillPopulation( civiliansKilledOnTarget, true, true, true, true );
            // Prisoners are added after the kill, under the defending race's minority entry.
            Target.MinorityPopulation[Target.Owner.Type][MinorityPopulationType.PrisonerOfWar] += prisonersThisTurn;

            attackerState.NumberOfGroundCombatKills += civiliansKilledOnTarget;
            attackerState.NumberOfGroundCombatDeaths += casualtiesBasedOnCivilianResistance;
            targetState.NumberOfGroundCombatKills += casualtiesBasedOnCivilianResistance;
            targetState.NumberOfGroundCombatDeaths += civiliansKilledOnTarget;

            //cleanup in case of error
            if ( this.Stockpile[StockpileItemType.PersonnelTransports] < minorities )
                this.Stockpile[StockpileItemType.PersonnelTransports] = 0;
            else
                this.Stockpile[StockpileItemType.PersonnelTransports] -= minorities;
        }

        // Both branches reach this check. Conquest logs an action for each race, with Thoraxian
        // attackers logging a scouring variant, then runs the takeover.
        if ( Target.GetTotalPopulation( true ) <= 0 )
        {
            //planetary conquest!
            RaceAction action;
            if ( this.Owner.Type == RaceType.Thoraxian )
                action = RaceAction.Create( this.Owner.State, RaceActionType.ScouredPopulationAndCapturedPlanet );
            else
                action = RaceAction.Create( this.Owner.State, RaceActionType.CapturedPlanet );

            action.TargetNode = Target;
            action.RelatedRaceType = Target.Owner.Type;
            this.Owner.State.PassiveLogAction( action );

            action = RaceAction.Create( Target.Owner.State, RaceActionType.WentDownFightingOnPlanet );
            action.TargetNode = Target;
            action.RelatedRaceType = this.Owner.Type;
            Target.Owner.State.PassiveLogAction( action );

            DoActualPlanetTakeoverLogic( Target );
            return true; //conquest
        }
        else
            return false; //still resisting
    }

    /// <summary>
    /// Called on the winning node with the lost planet as Target. It switches ownership, moves
    /// every ground soldier from this node into the planet's garrison, and readjusts each RCI bar
    /// through SetRCIValue or ShiftRCIValue, so immunities, clamps and the race floor still apply.
    /// </summary>
    public void DoActualPlanetTakeoverLogic( MetaMapNode Target )
    {
        //in case the en-masse planetary defeat didn't handle this
        Target.SwitchOwnerTo( this.Owner.Type );

        // The garrison is at least 1 soldier even if the attacker had none left, e.g. after a pod
        // attack used them all up.
        Target.Population[ProfessionType.GroundSoldiers] = this.Population[ProfessionType.GroundSoldiers];
        if ( Target.Population[ProfessionType.GroundSoldiers] < 1 )
            Target.Population[ProfessionType.GroundSoldiers] = 1;

        this.Population[ProfessionType.GroundSoldiers] = 0;

        //planet RCI damage
        for ( RCIBarType rci = RCIBarType.Economic; rci < RCIBarType.Length; rci++ )
        {
            // Economic and Medical take the integer average of the other major dockable nodes that
            // share Target's owner at this point, e.g. 30 and 45 give 37. With no such nodes they
            // are set to 0.
            switch ( rci )
            {
                case RCIBarType.Economic:
                case RCIBarType.Medical:
                    //these two can report inaccurately, and should be set as their average
                    int totalOfOtherPlanets = 0;
                    int countOfOtherPlanets = 0;
                    World.Instance.DoForNodesMeeting( delegate( MetaMapNode node )
                    {
                        if ( !node.TypeData.IsMajorDockableNode )
                            return false;

                        if ( node.Owner != Target.Owner )
                            return false;

                        if ( node == Target )
                            return false;

                        return true;
                    }, delegate( MetaMapNode node ) { 
                        countOfOtherPlanets++;
                        totalOfOtherPlanets += node.GetRCIValue( rci );
                    } );

                    if ( countOfOtherPlanets <= 0 )
                    {
                        Target.SetRCIValue( rci, 0, false );
                    }
                    else
                    {
                        Target.SetRCIValue( rci, totalOfOtherPlanets / countOfOtherPlanets, false );
                    }
                    break;
                case RCIBarType.PublicOrder:
                    //persist some rage from the invaders
                    Target.ShiftRCIValue( rci, -40, false );
                    break;
                // A zero shift is not idle: it still records a consequence and reapplies immunity
                // resets, the -100..100 clamp and the race floor.
                default:
                    Target.ShiftRCIValue( rci, 0, false );
                    break;
            }
        }
    }

    /// <summary>
    /// Race multiplier, scaled down by the infected share when the disease weakens ground troops.
    /// Results of zero or less become 0.1, which keeps the divisions in DoGroundAttackAgainst
    /// finite; e.g. 1.2 with 25% infected gives 0.9, and full infection gives 0.1.
    /// </summary>
    public float GetGroundCombatMultiplier()
    {
        float result = this.Owner.State.GetGroundCombatMultiplier();

        if ( this.CurrentDisease != DiseaseType.None && this.CurrentDisease.GetData().ReducesGroundCombatEffectiveness )
        {
            result *= 1.0f - this.GetPercentInfected();
        }

        if ( result <= 0 )
            result = 0.1f;

        return result;
    }
    /// <summary>
    /// Ceiling of soldiers times multiplier, e.g. 7 soldiers at 0.9 give 6.3, returned as 7.
    /// </summary>
    public int GetEffectiveGroundPower()
    {
        int groundSoldiers = this.Population[ProfessionType.GroundSoldiers];
        if ( groundSoldiers <= 0 )
            return 0;

        return Mathf.CeilToInt( groundSoldiers * this.GetGroundCombatMultiplier() );
    }

    /// <summary>
    /// Immunity to both directions zeroes the raw bar and returns without a consequence. One-sided
    /// immunity drops the blocked direction of Amount and resets a raw value already on that side
    /// to 0. After the consequence is logged, the raw value is shifted, clamped to -100..100,
    /// raised to the race floor and clamped again.
    /// </summary>
    public void ShiftRCIValue( RCIBarType Bar, int Amount, bool DoPredictionOnly = false )
    {
        if ( GetImmuneToRCINegative( Bar ) )
        {
            if ( GetImmuneToRCIPositive( Bar ) )
            {
                if ( !DoPredictionOnly )
                    this.RCIValues[Bar] = 0;
                return;
            }
            else
            {
                if ( Amount < 0 )
                    Amount = 0;
                if ( !DoPredictionOnly && this.RCIValues[Bar] < 0 )
                    this.RCIValues[Bar] = 0;
            }
        }
        else if ( GetImmuneToRCIPositive( Bar ) )
        {
            if ( Amount > 0 )
                Amount = 0;
            if ( !DoPredictionOnly && this.RCIValues[Bar] > 0 )
                this.RCIValues[Bar] = 0;
        }

        // An Amount of 0 is reported through the negative consequence as 0.
        if ( Amount > 0 )
            Contract.AddConsequence( ConsequenceType.ShiftRCIValue_Positive,
                this.Name, Bar.GetData().Name, Amount.ToString() );
        else
            Contract.AddConsequence( ConsequenceType.ShiftRCIValue_Negative,
                this.Name, Bar.GetData().Name, (-Amount).ToString() );

        if ( DoPredictionOnly )
            return;

        // Only the raw stored value is limited here; race and building bonuses are added later in
        // GetRCIValue. Example: raw 90 + 25 becomes 100.
        this.RCIValues[Bar] += Amount;
        
        if ( this.RCIValues[Bar] < -100 )
            this.RCIValues[Bar] = -100;
        else if ( this.RCIValues[Bar] > 100 )
            this.RCIValues[Bar] = 100;

        int floorForBar = this.Owner.State.GetRCIFloor( Bar );
        if ( this.RCIValues[Bar] < floorForBar )
            this.RCIValues[Bar] = floorForBar;

        // Reclamped because a race floor outside the range could push the value past -100 or 100.
        if ( this.RCIValues[Bar] < -100 )
            this.RCIValues[Bar] = -100;
        else if ( this.RCIValues[Bar] > 100 )
            this.RCIValues[Bar] = 100;
    }

    /// <summary>
    /// Raw value plus the race boost plus building count times each building's permanent modifier.
    /// The result is not clamped, e.g. raw 90, boost 10 and two buildings at +15 give 130.
    /// </summary>
    public int GetRCIValue( RCIBarType Bar )
    {
        int result = this.RCIValues[Bar];
        result += this.Owner.State.GetRCIBoost( Bar );

        for ( NodeBuildingType type = NodeBuildingType.SolarShield; type < NodeBuildingType.Length; type++ )
        {
            if ( this.Buildings[type] <= 0 )
                continue;
            if ( type.GetData().PermanentRCIModifier[Bar] == 0 )
                continue;

            result += this.Buildings[type] * type.GetData().PermanentRCIModifier[Bar];
        }

        return result;
    }
    /// <summary>
    /// Rises are blocked by the current event's PreventsRise list or by race-level immunity.
    /// </summary>
    private bool GetImmuneToRCIPositive( RCIBarType Bar )
    {
        if ( this.CurrentEvent != null )
        {
            if ( this.CurrentEvent.Type.GetData().PreventsRise.Contains( Bar ) )
                return true;
        }
        return this.Owner.State.GetImmuneToRCIPositive( Bar );
    }
    /// <summary>
    /// Declines are blocked by the current event's PreventsDecline list or by race-level immunity.
    /// </summary>
    private bool GetImmuneToRCINegative( RCIBarType Bar )
    {
        if ( this.CurrentEvent != null )
        {
            if ( this.CurrentEvent.Type.GetData().PreventsDecline.Contains( Bar ) )
                return true;
        }
        return this.Owner.State.GetImmuneToRCINegative( Bar );
    }
    /// <summary>
    /// The shift is measured from the effective value but applied to the raw one. Example:
    /// effective 80 from raw 40, a target of 0 shifts by -80, and raw -40 then reads as 0 unless a
    /// clamp or floor interferes.
    /// </summary>
    public void SetRCIValue( RCIBarType Bar, int NewValue, bool DoPredictionOnly )
    {
        this.ShiftRCIValue( Bar, NewValue - this.GetRCIValue( Bar ), DoPredictionOnly );
    }

    /// <summary>
    /// Zero during internal war. Otherwise a positive base is scaled by compatibility, floored and
    /// kept at least 1, e.g. base 10 at 0.75 gives 7, before the shared modifiers are applied and
    /// the total rounded.
    /// </summary>
    public int GetMaximumBirthRate( RaceType RaceType )
    {
        RaceState state = RaceType.GetData().State;
        if ( state.CurrentState == RaceStatus.InternalWar )
            return 0;
        int result = RaceType.GetData().MaximumBirthRate;
        if ( 0 < result )
        {
            float modifier = state.GetCompatibilityFor( this );
            result = Mathf.FloorToInt( result * modifier );

            if ( result < 1 )
                result = 1;
        }
        return Mathf.RoundToInt( Helper_GetBirthRate( RaceType, result ) );
    }
    /// <summary>
    /// Same steps as the maximum, starting from the race's minimum birth rate.
    /// </summary>
    public int GetMinimumBirthRate( RaceType RaceType )
    {
        RaceState state = RaceType.GetData().State;
        if ( state.CurrentState == RaceStatus.InternalWar )
            return 0;
        float result = RaceType.GetData().MinimumBirthRate;
        if ( 0 < result )
        {
            float modifier = state.GetCompatibilityFor( this );
            result = Mathf.FloorToInt( result * modifier );

            if ( result < 1 )
                result = 1;
        }
        return Mathf.RoundToInt( Helper_GetBirthRate( RaceType, result ) );
    }
    /// <summary>
    /// Medical above 20 adds (Medical - 20) / 10, so 60 adds 4. This is added before the
    /// multipliers, so they scale it too. Then come the event, disease, per-building and tech
    /// multipliers, and a final doubling while BirthRateDoubledForXMonths is positive.
    /// </summary>
    private float Helper_GetBirthRate( RaceType RaceType, float result )
    {
        if ( this.GetRCIValue( RCIBarType.Medical ) > 20 )
        {
            result += ( this.GetRCIValue( RCIBarType.Medical ) - 20 ) / 10.0f;
        }

        if ( this.CurrentEvent != null )
        {
            result *= this.CurrentEvent.Type.GetData().BirthRateMultiplier;
        }

        if ( this.CurrentDisease != DiseaseType.None && this.CurrentDisease.GetData().ReducesBirthRate )
        {
            result *= 1.0f - this.GetPercentInfected();
        }

        if ( !RaceType.GetData().IsRobotic )
        {
            for ( NodeBuildingType type = NodeBuildingType.SolarShield; type < NodeBuildingType.Length; type++ )
            {
                if ( this.Buildings[type] <= 0 )
                    continue;
                if ( type.GetData().NonRoboticBirthMultiplier == 1.0f )
                    continue;

                for ( int i = 0; i < this.Buildings[type]; i++ )
                {
                    result *= type.GetData().NonRoboticBirthMultiplier;
                }
            }
        }

        for ( int i = 0; i < RaceType.GetData().State.ResearchedTechs.Count; i++ )
        {
            TechType type = RaceType.GetData().State.ResearchedTechs[i];
            if ( type.GetData().BirthRateMultiplier == 1 )
                continue;
            
            result *= type.GetData().BirthRateMultiplier;
        }

        if ( this.BirthRateDoubledForXMonths > 0 )
            result *= 2.0f;

        return result;
    }
    /// <summary>
    /// Scales a positive base by the inverse of compatibility, times ten in internal war. Example:
    /// base 4 at 0.5 gives 8, or 80 during internal war; the result is floored, kept at least 1,
    /// then passed through the death helper.
    /// </summary>
    public int GetMaximumDeathRate( RaceType RaceType )
    {
        RaceState state = RaceType.GetData().State;
        int result = RaceType.GetData().MaximumDeathRate;
        if ( 0 < result )
        {
            float modifier = 1.0f / state.GetCompatibilityFor( this );
            if ( state.CurrentState == RaceStatus.InternalWar )
                modifier *= 10.0f;

            result = Mathf.FloorToInt( result * modifier );

            if ( result < 1 )
                result = 1;
        }
        return Mathf.RoundToInt( Helper_GetDeathRate( RaceType, result ) );
    }
    /// <summary>
    /// Same steps as the maximum, starting from the race's minimum death rate.
    /// </summary>
    public int GetMinimumDeathRate( RaceType RaceType )
    {
        RaceState state = RaceType.GetData().State;
        int result = RaceType.GetData().MinimumDeathRate;
        if ( 0 < result )
        {
            float modifier = 1.0f / state.GetCompatibilityFor( this );
            if ( state.CurrentState == RaceStatus.InternalWar )
                modifier *= 10.0f;

            result = Mathf.FloorToInt( result * modifier );

            if ( result < 1 )
                result = 1;
        }
        return Mathf.RoundToInt( Helper_GetDeathRate( RaceType, result ) );
    }

    /// <summary>
    /// Negative Medical adds its size / 10 and negative PublicOrder its size / 20, so -40 and -60
    /// add 4 and 3. Event and tech multipliers follow. A disease raises the rate by the infected
    /// share only when its robotic flag matches the race and it increases death rates.
    /// </summary>
    private float Helper_GetDeathRate( RaceType RaceType, float result )
    {
        if ( this.GetRCIValue( RCIBarType.Medical ) < 0 )
        {
            result += this.GetRCIValue( RCIBarType.Medical ) / -10.0f;
        }
        if ( this.GetRCIValue( RCIBarType.PublicOrder ) < 0 )
        {
            result += this.GetRCIValue( RCIBarType.PublicOrder ) / -20.0f;
        }

        if ( this.CurrentEvent != null )
        {
            result *= this.CurrentEvent.Type.GetData().DeathRateMultiplier;
        }

        if ( this.CurrentDisease != DiseaseType.None && this.CurrentDisease.GetData().IsForRobotic == RaceType.GetData().IsRobotic )
        {
            if ( this.CurrentDisease.GetData().IncreasesDeathRate)
            {
                result *= 1.0f + this.GetPercentInfected();
            }
        }

        for ( int i = 0; i < RaceType.GetData().State.ResearchedTechs.Count; i++ )
        {
            TechType type = RaceType.GetData().State.ResearchedTechs[i];
            if ( type.GetData().DeathRateMultiplier == 1 )
                continue;
            
            result *= type.GetData().DeathRateMultiplier;
        }
        
        return result;
    }


    /// <summary>
    /// Returns the first blocking reason, or Unknown when nothing blocks. All checks look at the
    /// node the home fleet is docked at, not this node. Only BuyInformant has its own checks: an
    /// existing informant, or a non-Federation owner at war or in internal war.
    /// </summary>
    public AbilityUseResultType GetCanDoMiscAction( AbilityType Ability, AbilityUseResult Result )
    {
        MetaMapNode fleetNode = World.Instance.GetHomeFleetDockedNode( true, false );
        if ( fleetNode == null )
            return AbilityUseResultType.HomeFleetNotDocked;
        // A Result made outside this process that already holds this failure repeats it, even if
        // the live check passed.
        if ( Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.HomeFleetNotDocked )
            return AbilityUseResultType.HomeFleetNotDocked;

        switch ( Ability )
        {
            case AbilityType.BuyInformant:
                if ( fleetNode.HasPlayerInformant )
                    return AbilityUseResultType.NodeHasInformant;
                if ( Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.NodeHasInformant )
                    return AbilityUseResultType.NodeHasInformant;

                if ( fleetNode.Owner.State.CurrentAlliance != AllianceType.Federation )
                {
                    switch ( fleetNode.Owner.State.CurrentState )
                    {
                        case RaceStatus.InternalWar:
                        case RaceStatus.Warlike:
                            return AbilityUseResultType.NodeOwnerIsAtWar;
                    }
                }
                if ( Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.NodeOwnerIsAtWar )
                    return AbilityUseResultType.NodeOwnerIsAtWar;
                break;
        }


        return AbilityUseResultType.Unknown;
    }

    /// <summary>
    /// Returns the first attack fleet in world node order that need not be friendly to Faction, is
    /// not destroyed and is docked here, or null if none.
    /// </summary>
    public MetaMapNode GetAttackFleetDockedHereThatIsHostileTo( RaceType Faction )
    {
        for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
        {
            MetaMapNode node = World.Instance.AllMetaMapNodes[i];

            switch ( node.TypeData.Type )
            {
                case MetaMapNodeType.AttackFleet:
                    break;
                default: continue;
            }

            if ( node.Owner.State.GetMustBeFriendlyTowards( Faction ) )
                continue;
            if ( node.GetHasBeenDestroyed() )
                continue;

            if ( node.GetNodeIsDockedAt(false, false) != this )
                continue;

            return node;
        }

        return null;
    }

    /// <summary>
    /// Counts attack fleets owned by Faction itself and docked here; unlike the method above, it
    /// tests ownership rather than friendliness.
    /// </summary>
    public int GetCountOfAttackFleetsDockedHereFriendlyTo( RaceType Faction )
    {
        int result = 0;

        for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
        {
            MetaMapNode node = World.Instance.AllMetaMapNodes[i];

            if ( node.TypeData.Type != MetaMapNodeType.AttackFleet )
                continue;

            if ( node.Owner.Type != Faction )
                continue;

            if ( node.GetNodeIsDockedAt(false, false) != this )
                continue;

            result++;
        }

        return result;
    }

    /// <summary>
    /// Per-step update for dockable, non-market nodes: advances the current event and then animates
    /// satellite and defense armada decorations with different fixed parameters.
    /// </summary>
    public void DoNodeStepLogic_PlanetsAndOutposts( float effectiveDeltaTime )
    {
        if ( !this.TypeData.IsDockableNode )
            return;
        if ( this.TypeData.IsMarketDockable )
            return;

        if ( this.CurrentEvent != null )
                this.CurrentEvent.Type.GetData().DoEventStepLogic( this );

        for ( int i = 0; i < this.SatelliteDecorations.Count; i++ )
        {
            NonSimNodeDecoration nonSimNode = this.SatelliteDecorations[i];
            nonSimNode.DoDecorationStep( effectiveDeltaTime, 20, Mathf.PI / 3.0f );
        }

        for ( int i = 0; i < this.DefenseArmadas.Count; i++ )
        {
            Armada armada = this.DefenseArmadas[i];
            armada.Decoration.DoDecorationStep( effectiveDeltaTime, 30, Mathf.PI / 2.0f );
        }
    }
}
