/*
 * Runs each fleet node's movement and arrival behaviour on the meta map, and works out how fast a
 * node builds defense ships. DoNodeStepLogic_Fleets drives each step: it counts down any pending
 * auto-resolved fight, which freezes movement, then chooses or checks a destination and steers
 * toward it with a capped turn rate. It calls DoArrivalLogic once the fleet reaches the
 * destination. DoArrivalLogic branches on the fleet's node type to schedule fights, invade or
 * destroy targets, merge ships into friendly nodes, or open a must-fight contract against the home
 * fleet. A pending fight is shared between two nodes through ScheduledAutoResolveCombatWithNodeID,
 * its timer, and the opponent's ScheduledAutoResolveCombatBlockingMovement flag, which the
 * opponent reads and then clears on its own step.
 */
using System;
using System.Linq;
using Zenmevel.Universal;
using UnityEngine;

/// <summary>
/// This type can be serialized by the game. This is wrapped in a pseudo-container that very tightly controls what objects can access it,
/// the timing of access, and with what level of safety.
/// 
/// NEVER add a field ending in ByRace or ByPlayer or so on. You may have separate CLIENT-SIDE copy fields to represent by active player state,
/// but _only_ for the humans. They should use this same field though, for serialization purposes, because those will be set by the playerprofile.
/// This is only for things that are objectively part of the sim in some way.
/// </summary>
public partial class MetaMapNode
{
    /// <summary>
    /// Returns true as soon as any one blocker applies and false otherwise. The blockers are a
    /// running shutdown timer, an owner that is not spacefaring, an active ShutDownAllFunctions
    /// modifier, or any current race action of the owner whose type halts defense ship
    /// construction.
    /// </summary>
    public bool GetIsDefenseShipProductionCompletelyBlocked()
    {
        if ( this.AllShipProductionShutDownForXMonths > 0 )
            return true;
        if (!this.Owner.State.IsSpacefaring)
            return true;
        if (this.GetCountOfActiveModifiersOfType(MetagameModifierType.ShutDownAllFunctions) > 0)
            return true;
        // The delegate can only set this captured flag, so every action is still visited after a
        // match; a single halting action is enough.
        bool foundBlocker = false;
        this.Owner.State.DoForActions(delegate( RaceAction action )
        {
            if (action.TypeData.HaltsDefenseShipConstruction)
                foundBlocker = true;
        });
        if (foundBlocker)
            return true;
        return false;
    }

    /// <summary>
    /// Builds the rate as a product of factors and returns 0 outright when production is blocked.
    /// Example: DefenseShipMultiplier 2 and construction multiplier 1 give 2; public order -75
    /// halves that to 1; a doubling timer makes it 2; an active quartering timer then leaves 0.5.
    /// </summary>
    public float GetDefenseShipConstructionMultiplier()
    {
        if ( this.GetIsDefenseShipProductionCompletelyBlocked() )
            return 0;

        // Base rate: the node type's own multiplier times the general ship construction
        // multiplier.
        float result = this.TypeData.DefenseShipMultiplier * this.GetShipConstructionMultiplier();

        // Only major dockable nodes are scaled by how compatible the owner finds this node.
        if ( this.TypeData.IsMajorDockableNode )
            result *= this.Owner.State.GetQuarterCompatibilityFor( this );


        // Public order below -50 scales the rate linearly from 1 down to 0 at -100. Example: -75
        // gives 0.5. Order of -50 or above leaves the rate unchanged.
        if (this.GetRCIValue(RCIBarType.PublicOrder) < -50)
            result *= (this.GetRCIValue(RCIBarType.PublicOrder) + 100) / 50.0f;
        // An event applies its production multiplier and may also halve the rate; both apply when
        // the event has both properties.
        if (this.CurrentEvent != null)
        {
            result *= this.CurrentEvent.Type.GetData().ShipProductionMultiplier;
            if (this.CurrentEvent.Type.GetData().MakesOutpostHalfAsEffective)
                result /= 2;
        }
        // The rate is scaled by one minus GetPercentInfected(), so a value of 0.3 leaves 70
        // percent of the rate.
        if (this.CurrentDisease != DiseaseType.None && this.CurrentDisease.GetData().ReducesShipConstructionRate)
            result *= (1 - this.GetPercentInfected());
        // The doubling and quartering timers are independent, so with both active the net factor
        // is 0.5.
        if (this.HasDoubledShipConstructionRateForXMonths > 0)
            result *= 2;
        if ( this.ShipConstructionSpeedQuarteredForXMonths > 0 )
            result /= 4.0f;

        return result;
    }

    /// <summary>
    /// Advances one fleet node by effectiveDeltaTime; non-fleet nodes return at once. In order, it
    /// handles a pending fight, the picket target search, destination checks, the forced home fleet
    /// destination, steering and movement, the assassin check and the bounds update. Several paths
    /// return early and skip the final SetMetaMapBounds call.
    /// </summary>
    public void DoNodeStepLogic_Fleets( float effectiveDeltaTime )
    {
        if (!this.TypeData.IsFleetNode)
            return;
        // A value of -1 means no fight is pending with any node.
        if (this.ScheduledAutoResolveCombatWithNodeID != -1)
        {
            MetaMapNode opponent = World.Instance.FindMetaMapNodeByID(this.ScheduledAutoResolveCombatWithNodeID);
            // Cancels the pending fight if the opponent is gone or the owner must now be friendly
            // towards it. Clearing both the ID and the timer lets movement below go ahead this
            // same step, unless another node flagged this one.
            if (opponent == null || this.Owner.State.GetMustBeFriendlyTowards(opponent.Owner.Type))
            {
                this.ScheduledAutoResolveCombatWithNodeID = -1;
                this.ScheduledAutoResovleCombatTimer = 0;
            }
            else
            {
                // Counts down in the same units as effectiveDeltaTime, from a start of Next(30,
                // 45) for attack fleets or Next(60, 120) for other fleets.
                this.ScheduledAutoResovleCombatTimer -= effectiveDeltaTime;
                if (this.ScheduledAutoResovleCombatTimer <= 0)
                {
                    // Once resolved, the fight record is cleared before any follow-up, so a new
                    // fight can be scheduled below.
                    this.DoNonPlayerCombatAgainst(opponent);
                    this.ScheduledAutoResolveCombatWithNodeID = -1;
                    this.ScheduledAutoResovleCombatTimer = 0;
                    // A surviving fleet takes the opponent as its destination and runs arrival
                    // logic at once. If the opponent still has armadas, that schedules a fresh
                    // fight, which the check below then treats as blocking.
                    if (this.DefenseArmadas.Count > 0)
                    {//if we survived the battle, move on
                        this.Destination = opponent;
                        this.DoArrivalLogic();
                    }
                }
                else
                {
                    // Each counting-down step flags the opponent again, because the opponent
                    // clears its own flag every time it passes the blocking check. Returning keeps
                    // this node still.
                    opponent.ScheduledAutoResolveCombatBlockingMovement = true;
                    //do some decoration on the opponent, as well as here. This is necessary for stationary combat because otherwise neither of us would be decorating
                    if (opponent.TypeData.IsDockableNode)
                        for (int i = 0; i < this.DefenseArmadas.Count; i++)
                            this.DefenseArmadas[i].Decoration.DoDecorationStep(effectiveDeltaTime, 30f, (float)(Math.PI / 2));
                    return;
                }
            }
        }
        // The ID can still be set here only when the arrival logic above just scheduled a new
        // fight. The flag comes from another node's pending fight against this one. It is read
        // before it is cleared, so one setting blocks one step.
        bool wasBlockedFromMoving = this.ScheduledAutoResolveCombatWithNodeID != -1 ||
                                    this.ScheduledAutoResolveCombatBlockingMovement;
        this.ScheduledAutoResolveCombatBlockingMovement = false; //it gets set some other way in the lines above if it's a 'true' result
        if ( !wasBlockedFromMoving )
        {
            // Only the first armada's priority decides picket behaviour. A picket attack fleet
            // hunts when it has no destination, or when its destination is a non-fleet node or a
            // node with the same owner.
            if (this.TypeData.Type == MetaMapNodeType.AttackFleet && this.DefenseArmadas.Count > 0 )
            {
                ShipPriorityType myPriority = this.DefenseArmadas[0].GetPriority( this );
                //zone control style pickets
                if ( myPriority == ShipPriorityType.Picket &&
                     ( this.Destination == null ||
                       (!this.Destination.TypeData.IsFleetNode ||this.Destination.Owner == this.Owner) ) )
                {
                    //see if there are any enemy fleets nearby in expectation of heading to them
                    MetaMapNode nearbyNode = World.Instance.GetRandomNodeThatMeets( delegate( MetaMapNode node )
                    {
                        // Accepts only hostile fleets that are not the home fleet and that lie
                        // within about 50 of this fleet, or within about 80 of any dockable node
                        // with this owner.
                        if ( !node.TypeData.IsFleetNode )
                            return false;
                        if ( this.Owner.State.GetMustBeFriendlyTowards( node.Owner.Type ) )
                            return false;
                        if ( node.TypeData.Type == MetaMapNodeType.HomeFleet )
                            return false;
                        if ( Mat.ApproxDistanceBetweenPointsFast( ZenmevelPoint.FromUnityVector2( node.Location ),
                                                                  ZenmevelPoint.FromUnityVector2( this.Location ),
                                                                  50 ) < 50 )
                            return true;
                        // Each candidate that is not close to this fleet scans the whole node
                        // list, so the search cost grows with the number of candidates times the
                        // number of nodes.
                        for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
                        {
                            MetaMapNode possiblePlanet = World.Instance.AllMetaMapNodes[i];
                            if (!possiblePlanet.TypeData.IsDockableNode)
                                continue;
                            if ( possiblePlanet.Owner != this.Owner )
                                continue;
                            if ( Mat.ApproxDistanceBetweenPointsFast(ZenmevelPoint.FromUnityVector2(node.Location),
                                                                  ZenmevelPoint.FromUnityVector2(possiblePlanet.Location),
                                                                  80 ) < 80 )
                                return true;
                        }
                        return false;
                    } );
                    // If no hostile fleet qualifies, the current destination is kept.
                    if ( nearbyNode != null )
                        this.SetDestination( nearbyNode );
                }
            }
            // Drops the destination when it has been reached, has been destroyed, or is no longer
            // in the world's node list.
            if (this.Destination != null)
            {
                // An HQ node whose destination is itself is steering toward its offset, so
                // standing on its own location does not count as arriving.
                if ( this.Location == this.Destination.Location &&
                     ( !this.TypeData.IsHQNode || this.Destination != this ) )
                    this.SetDestination( null );
                else if ( this.Destination.GetHasBeenDestroyed() )
                {
                    this.SetDestination( null );
                }
                else if ( !World.Instance.AllMetaMapNodes.Contains( this.Destination ) )
                {
                    //shouldn't happen, but still failsafe it
                    this.SetDestination( null );
                }
                
            }
            // GetNewFleetDestination also picks a fresh docking offset around the new destination.
            if ( this.Destination == null )
            {
                this.GetNewFleetDestination();
            }
            // Outside dispatch, the home fleet is redirected every step toward the node that owns
            // the must-fight contract, overriding any other destination.
            if ( this.TypeData.Type == MetaMapNodeType.HomeFleet )
            {
                if ( !World.Instance.PlayerIsInDispatch && World.Instance.PlayerMustFight_Contract != null &&
                     World.Instance.PlayerMustFight_Contract.ParentNode != null &&
                     this.Destination != World.Instance.PlayerMustFight_Contract.ParentNode )
                {
                    this.SetDestination( World.Instance.PlayerMustFight_Contract.ParentNode );
                }
            }
            // Without a destination, non-HQ fleets stop for this step, which also skips
            // SetMetaMapBounds. An HQ node with a non-zero offset instead targets itself, so the
            // offset alone becomes the goal.
            if (this.Destination == null)
            {
                bool doExit = true;
                if (this.TypeData.IsHQNode)
                {
                    if (this.DestinationOffset.x != 0 || this.DestinationOffset.y != 0)
                    {
                        doExit = false;
                        this.Destination = this; //try to arrive at our dest offset location
                    }
                }
                if ( doExit )
                    return;
            }
            // The node that owns an unblocked must-fight contract holds still once the home fleet
            // stands exactly on its location. This return also skips SetMetaMapBounds.
            if ( World.Instance.PlayerMustFight_Contract != null &&
                 World.Instance.PlayerMustFight_Contract.ParentNode == this &&
                 !World.Instance.PlayerMustFight_Contract.CheckForBlockingReasons() )
            {
                MetaMapNode homeFleet = World.Instance.GetHomeFleet();
                if ( homeFleet != null && homeFleet.Location == this.Location )
                    return;
            }
            // Target point is the destination's location plus the offset. For an HQ targeting
            // itself, the offset shrinks by each move below, so location plus offset stays a fixed
            // world point.
            Vector2 location = this.Destination.Location;
            location.x += this.DestinationOffset.x;
            location.y += this.DestinationOffset.y;
            // Speed is 400 for HQ nodes and 133 otherwise. The multiplier, 400/200×1.5 = 3.0 for
            // HQ nodes and 133/200 = 0.665 otherwise, is used only to scale the turn rate.
            float movementSpeed = this.GetMetaMapMoveSpeed();
            double fleetMovementSpeedMuliplier = movementSpeed / 200.0;
            if (this.TypeData.IsHQNode)
                fleetMovementSpeedMuliplier *= 1.5;
            // Compares the distance this step could cover with the distance still left, to decide
            // between snapping and steering.
            float deltaDistanceToMove = movementSpeed * effectiveDeltaTime;
            double distanceToMove = this.Location.GetDistanceTo( location, false );
            //are we facing somewhere else? Let's not move as quickly until we change direction
            if ( deltaDistanceToMove >= distanceToMove && ( !this.TypeData.IsHQNode || this.Destination != this ) )
            {
                //go to the destination!
                this.Location = location;
                // After snapping onto the target, arrival logic runs and the destination is
                // cleared, except for an HQ targeting itself. Bounds are updated here because the
                // return skips the final call.
                this.DoArrivalLogic();
                if ( !this.TypeData.IsHQNode || this.Destination != this )
                    this.SetDestination( null );
                this.SetMetaMapBounds();
                return;
            }

            // Heading from the current position to the target point, in radians.
            double endRadians = Mat.AngleBetweenPointsRadiansDouble( this.Location.x, this.Location.y,
                                                                          location.x, location.y );
            double startRadians;
            // A negative angle marks a heading never set, so the fleet faces the target at once.
            // It also moves at full speed, since the turn slowdown is applied only in the other
            // branch.
            if ( this.CurrentAngleRadians < 0 ) //is it uninitialized?
                startRadians = Mat.SetAngleAndEnsureWithinRange( endRadians, Math.PI * 2 );
            else
            {
                double maxAngle = Math.PI * 2;
                double distToGoDirect;
                // The direct distance is the turn toward increasing angles and the indirect
                // distance is the turn the other way, each wrapping past 2π. Example: current 6.0
                // and target 0.5 give direct 2π-6.0+0.5 ≈ 0.78 and indirect 5.5, so the fleet
                // turns direct.
                if ( this.CurrentAngleRadians > endRadians )
                    distToGoDirect = maxAngle - this.CurrentAngleRadians + endRadians;
                else
                    distToGoDirect = endRadians - this.CurrentAngleRadians;
                double distToGoIndirect;
                if ( this.CurrentAngleRadians > endRadians )
                    distToGoIndirect = this.CurrentAngleRadians - endRadians;
                else
                    distToGoIndirect = this.CurrentAngleRadians + ( maxAngle - endRadians );
                // On a tie the fleet turns toward increasing angles.
                bool goDirect = distToGoDirect <= distToGoIndirect;
                double angleLeftToTurn = goDirect ? distToGoDirect : distToGoIndirect;

                //have to cap it
                float maxDegreesToTurn = ( float )( Math.PI * 2.0 / 3.0 ) * effectiveDeltaTime *
                                         ( float )fleetMovementSpeedMuliplier;
                // Clamps this step's turn to 2π/3 × effectiveDeltaTime × the speed multiplier,
                // despite the name, in radians. That is about 1.39 per unit of time for normal
                // fleets and 2π per unit for HQ nodes.
                double distToTurnThisFrame = angleLeftToTurn;
                if ( distToTurnThisFrame >= 0 )
                {
                    if ( distToTurnThisFrame > maxDegreesToTurn )
                        distToTurnThisFrame = maxDegreesToTurn;
                }
                else
                {
                    if ( -distToTurnThisFrame > maxDegreesToTurn )
                        distToTurnThisFrame = -maxDegreesToTurn;
                }

                // A turn the indirect way decreases the angle.
                if ( !goDirect )
                    distToTurnThisFrame = -distToTurnThisFrame;
                
                // The new heading is wrapped by SetAngleAndEnsureWithinRange with 2π, ready for
                // the next step's comparisons.
                startRadians = Mat.SetAngleAndEnsureWithinRange(this.CurrentAngleRadians + distToTurnThisFrame, maxAngle);

                //slow down while you turn
                double angleTurned = Math.Abs(angleLeftToTurn);
                // Speed factor comes from the turn still needed before this step's turn. It is
                // 0.01 at 90 degrees or more, 1 when already aligned, and linear in between; at 45
                // degrees it is 1 - 0.99×0.5 = 0.505.
                float realAngularInertia = angleTurned >= Math.PI/2.0 ? 0.01f : angleTurned <= 0 ? 1 : (float)(1.0 - (0.99*(angleTurned/(Math.PI/2))));
                deltaDistanceToMove *= realAngularInertia;
            }

            // Moves along the new heading rather than straight at the target, so paths curve while
            // the fleet turns.
            double xchange = Math.Cos( startRadians ) * deltaDistanceToMove;
            double ychange = Math.Sin( startRadians ) * deltaDistanceToMove;
            this.CurrentAngleRadians = startRadians;
            Vector2 preMove = this.Location;
            this.Location.x += ( float )xchange;
            this.Location.y += ( float )ychange;
            // Records this step's displacement on the node.
            this.LastDX = (float)xchange;
            this.LastDY = (float)ychange;
            // Any HQ movement tells the game that the viewport needs recalculating.
            if ( this.TypeData.IsHQNode )
                Game.Instance.HomeFleetMovedSinceLastRecalculateViewport = true;
            this.EmitOnMovementParticleEffects();
            if ( this.TypeData.IsHQNode && this.Destination == this )
            {
                // Subtracting the move keeps location plus offset fixed. The HQ counts as arrived
                // when both offset components are within 10.
                this.DestinationOffset.x -= ( float )xchange;
                this.DestinationOffset.y -= ( float )ychange;
                if ( Math.Abs(this.DestinationOffset.x) <= 10 && Math.Abs(this.DestinationOffset.y) <= 10)
                    this.SetDestination( null ); //we're there
            }

            // Only on steps where the fleet actually moved, an assassin fleet finds the nearest
            // planet. If that planet belongs to Andor, every armada loses all its flotillas and
            // Andor logs an Andor_DestroyAssassins action naming this fleet's owner.
            if ( this.TypeData.Type == MetaMapNodeType.AssassinFleet )
            {
                MetaMapNode closestPlanet = null;
                World.Instance.DoForPlanets( delegate( MetaMapNode planet )
                {
                    // Strictly-closer comparison means that on a tie the earlier planet is kept.
                    if ( closestPlanet == null || closestPlanet.GetDistanceTo( this, false ) > planet.GetDistanceTo( this, false ) )
                        closestPlanet = planet;
                } );
                if ( closestPlanet != null && closestPlanet.Owner.Type == RaceType.Andor )
                {
                    for ( int i = 0; i < this.DefenseArmadas.Count; i++ )
                    {
                        this.DefenseArmadas[i].LoseFlotillas( this.DefenseArmadas[i].FlotillaCount );
                    }
                    RaceAction action = RaceAction.Create( closestPlanet.Owner.State, RaceActionType.Andor_DestroyAssassins );
                    action.RelatedRaceType = this.Owner.Type;
                    closestPlanet.Owner.State.PassiveLogAction( action );
                }
            }
        }
        // Reached by blocked steps and by steered moves; early-return paths update bounds
        // themselves or not at all.
        this.SetMetaMapBounds();
    }
    /// <summary>
    /// HQ nodes move at 400; other nodes move at 400/3, which integer division makes 133.
    /// </summary>
    public int GetMetaMapMoveSpeed()
    {
        int movespeed = Mathf.RoundToInt(400.0f);
        if (!TypeData.IsHQNode) //just make sure that it's not the MOST rapidly movin
            movespeed /= 3;
        return movespeed;
    }

    /// <summary>
    /// Runs when a fleet reaches its destination, and after it survives an auto-resolved fight. The
    /// fleet's node type picks the outcome. HomeFleet and any type not listed do nothing.
    /// </summary>
    private void DoArrivalLogic()
    {
        if ( this.Destination == null )
            return;
        switch ( this.TypeData.Type )
        {
            case MetaMapNodeType.HomeFleet:
                break;
            case MetaMapNodeType.AttackFleet:
                // Against a non-friendly target, an attack fleet fights if both sides have
                // armadas. With only its own ships, it invades major planets or wipes out minor
                // non-market dockables.
                if ( !this.Owner.State.GetMustBeFriendlyTowards(this.Destination.Owner.Type) )
                {
                    if ( this.DefenseArmadas.Count > 0 && this.Destination.DefenseArmadas.Count > 0 )
                    {
                        this.ScheduleAutoResolveCombatAgainst( this.Destination );
                    }
                    else if ( this.DefenseArmadas.Count > 0 )
                    {
                        if ( this.Destination.TypeData.IsMajorDockableNode )
                        {   //should be 'real' planets only!
                            // Surrender is checked first. If the target does not surrender, a
                            // ground attack follows, and surrender is checked again only when
                            // DoGroundAttackAgainst returns false.
                            if (!this.Destination.CheckForSurrender( this ))
                            {
                                if ( !this.DoGroundAttackAgainst( this.Destination ) )
                                {
                                    this.Destination.CheckForSurrender( this );
                                }
                            }
                        }
                        else if ( this.Destination.TypeData.IsDockableNode && !this.Destination.TypeData.IsMarketDockable )
                        {
                            // Destroying a minor installation shifts the victim's attitude by 4,
                            // and both owners re-plan all ship priorities.
                            this.Destination.HasBeenDestroyedByMetaMapAOE = true;
                            this.Destination.Owner.State.ShiftAttitude( this.Owner.Type, AttitudeFactorType.DestroyedOurSpaceInstallations, 4 );
                            this.Destination.Owner.State.ReevaluateAllShipPriorities();
                            this.Owner.State.ReevaluateAllShipPriorities();
                        }
                    }
                }
                // On friendly dockable arrival the lead armada's priority decides whether the
                // fleet merges. DefendPlanet merges only into major dockables; DefendOutpost
                // merges only into non-major, non-market dockables; other priorities keep the
                // fleet.
                if ( this.Destination.Owner.Type == this.Owner.Type && this.Destination.TypeData.IsDockableNode &&
                     this.DefenseArmadas.Count > 0 )
                {
                    switch ( this.DefenseArmadas[0].GetPriority( this ) )
                    {
                        
                        case ShipPriorityType.DefendPlanet:
                            if (!this.Destination.TypeData.IsMajorDockableNode)
                                break;
                            this.Destination.AddDefenseShipRange( this.DefenseArmadas );
                            this.TransferAllPopulationAndStockpileTo( this.Destination );
                            // After the handover the fleet is left with no armadas, its population
                            // and stockpile now held by the destination.
                            this.DefenseArmadas.Clear();
                            break;
                        case ShipPriorityType.DefendOutpost:
                            if (this.Destination.TypeData.IsMajorDockableNode)
                                break;
                            if (this.Destination.TypeData.IsMarketDockable)
                                break;
                            this.Destination.AddDefenseShipRange( this.DefenseArmadas );
                            this.TransferAllPopulationAndStockpileTo( this.Destination );
                            this.DefenseArmadas.Clear();
                            break;
                        case ShipPriorityType.Suppressing:
                            break;
                    }
                }
                // Runs whatever the target's owner. Reaching a potential outpost location
                // completes a pending Andor_PacifyPirateBase action, which is removed and then
                // carried out.
                if ( this.Destination.TypeData.Type == MetaMapNodeType.PotentialOutpostLocation &&
                     this.Owner.State.GetHasCurrentActionOfType(RaceActionType.Andor_PacifyPirateBase) )
                {
                    this.Owner.State.RemoveAllActionsOfType( RaceActionType.Andor_PacifyPirateBase, false );
                    this.Owner.State.DoPacifyPirateBase( false );
                }
                break;
            case MetaMapNodeType.SkirmisherFleet:
                // Skirmishers only start fights; they never invade, destroy installations or
                // merge.
                if ( !this.Owner.State.GetMustBeFriendlyTowards( this.Destination.Owner.Type ) )
                {
                    if ( this.DefenseArmadas.Count > 0 && this.Destination.DefenseArmadas.Count > 0 )
                    {
                        this.ScheduleAutoResolveCombatAgainst( this.Destination );
                    }
                }
                break;
            case MetaMapNodeType.OutpostBuildingFleet:
                // At an outpost site the builder converts the node to OutpostTypeToConstruct,
                // claims it for its owner and unloads ships, population and stockpile into it.
                // Then the owner re-plans priorities.
                if ( this.Destination.TypeData.Type == MetaMapNodeType.PotentialOutpostLocation )
                {
                    this.Destination.SwitchNonFleetTypeTo( this.OutpostTypeToConstruct );
                    this.Destination.SwitchOwnerTo( this.Owner.Type );
                    this.Destination.AddDefenseShipRange( this.DefenseArmadas );
                    this.TransferAllPopulationAndStockpileTo( this.Destination );
                    this.DefenseArmadas.Clear();
                    this.Owner.State.ReevaluateAllShipPriorities();
                }
                else
                {
                    // Elsewhere the builder looks for a nearby build site first. Failing that, it
                    // unloads into an owned dockable it is sitting on, or heads for the owner's
                    // most compatible planet.
                    MetaMapNode nearbyPlanet = this.GetNearbyNodeToBuildNewOutpost();
                    if ( nearbyPlanet != null )
                        this.SetDestination( nearbyPlanet );
                    else if ( this.Destination.Owner == this.Owner && this.Destination.TypeData.IsDockableNode )
                    {
                        this.Destination.AddDefenseShipRange( this.DefenseArmadas );
                        this.TransferAllPopulationAndStockpileTo( this.Destination );
                        this.DefenseArmadas.Clear();
                    }
                    else
                        this.SetDestination(this.Owner.State.GetMostCompatibleOwnedPlanet() );
                }
                break;
            case MetaMapNodeType.PlanetCracker:
                // Fires only against a hostile major dockable node. The blast radius of 70
                // includes the cracker's own location, so it marks itself destroyed too.
                if (this.Owner.State.GetMustBeFriendlyTowards(this.Destination.Owner.Type))
                    break;
                if (!this.Destination.TypeData.IsMajorDockableNode)
                    break;
                NotificationTypeData.Hook_PlanetCrackerBoom(this.Destination);
                this.DestroyAllNodesWithin( 70 );
                break;
            case MetaMapNodeType.RogueAsteroid:
                // Against a fleet target, every armada is wiped. The asteroid marks itself
                // destroyed inside the loop, so a target fleet with no armadas leaves it intact.
                if ( this.Destination.TypeData.IsFleetNode )
                {
                    for ( int i = 0; i < this.Destination.DefenseArmadas.Count; i++ )
                    {
                        this.Destination.DefenseArmadas[i].LoseFlotillas( this.Destination.DefenseArmadas[i].FlotillaCount);
                        this.HasBeenDestroyedByMetaMapAOE = true;
                    }
                }
                else if ( this.Destination.DefenseArmadas.Count > 0 )
                {
                    // A non-fleet target with defenders loses only its first armada, and the
                    // asteroid is spent.
                    this.Destination.DefenseArmadas[0].LoseFlotillas( this.Destination.DefenseArmadas[0].FlotillaCount);
                    this.HasBeenDestroyedByMetaMapAOE = true;
                }
                else if ( this.Destination.TypeData.IsMajorDockableNode )
                {
                    // An undefended major planet loses half its population and half its buildings,
                    // rounded down. Seven buildings, for example, means three are destroyed.
                    this.Destination.KillPopulation( this.Destination.GetTotalPopulation(true) / 2, false, true, true, true );
                    int num = this.Destination.GetTotalNumberOfBuildings() / 2;
                    for ( int i = 0; i < num; i++ )
                    {
                        this.Destination.DestroyRandomBuilding();
                    }
                    this.HasBeenDestroyedByMetaMapAOE = true;
                }
                else
                {
                    // Any other target is destroyed along with the asteroid.
                    this.Destination.HasBeenDestroyedByMetaMapAOE = true;
                    this.HasBeenDestroyedByMetaMapAOE = true;
                }
                break;
            case MetaMapNodeType.PirateFleet:
                // Pirate fleets take no action on reaching the home fleet or a node with their own
                // owner.
                if (this.Destination.TypeData.Type == MetaMapNodeType.HomeFleet)
                {
                }
                else if ( this.Destination.Owner.Type == this.Owner.Type )
                {
                    break;
                }
                else
                {
                    if ( this.DefenseArmadas.Count > 0 && this.Destination.DefenseArmadas.Count > 0 )
                    {
                        this.ScheduleAutoResolveCombatAgainst( this.Destination );
                    }
                    else if ( this.DefenseArmadas.Count > 0 && this.Destination.TypeData.IsMajorDockableNode )
                    {
                        // With no defenders on a major planet, pirates kill 5 population per
                        // armada; three armadas kill 15.
                        this.Destination.KillPopulation( this.DefenseArmadas.Count * 5, false, true, true, true );
                    }
                }
                break;
            case MetaMapNodeType.AFAFleet:
                // Opens the single global must-fight contract only if none exists, this fleet
                // still has armadas, and ghost mode is off. The fleet also keeps the contract in
                // its own list.
                if ( this.Destination.TypeData.Type == MetaMapNodeType.HomeFleet &&
                     World.Instance.PlayerMustFight_Contract == null && this.DefenseArmadas.Count > 0 && !World.Instance.GhostMode )
                {
                    World.Instance.PlayerMustFight_Contract = Contract.CreateNewOnServerOnly( this,
                        ContractType.DefendYourselfFromAFAFleet );
                    this.Contracts.Add(World.Instance.PlayerMustFight_Contract);
                }
                break;
            case MetaMapNodeType.AssassinFleet:
                if ( this.Destination.TypeData.Type == MetaMapNodeType.HomeFleet &&
                     World.Instance.PlayerMustFight_Contract == null && this.DefenseArmadas.Count > 0 && !World.Instance.GhostMode )
                {
                    World.Instance.PlayerMustFight_Contract = Contract.CreateNewOnServerOnly( this,
                        ContractType.DefendYourselfFromAssassinFleet );
                    // Reward is half of a draw from Next(460, 620), using integer division.
                    World.Instance.PlayerMustFight_Contract.BargainingPowerReward = Configuration.PermanentRandom.Next( 460, 620 ) / 2;
                    this.Contracts.Add(World.Instance.PlayerMustFight_Contract);
                }
                break;
            case MetaMapNodeType.ThoraxianHunterFleet:
                // At a potential outpost location the hunter removes one random entry from the
                // pirate base list, if any exist, and disbands its own armadas.
                if ( this.Destination.TypeData.Type == MetaMapNodeType.PotentialOutpostLocation )
                {
                    if (World.Instance.PirateBases.Count > 0)
                        World.Instance.PirateBases.RemoveAt(Configuration.PermanentRandom.Next(0, World.Instance.PirateBases.Count));
                    this.DefenseArmadas.Clear();
                }
                // Uses the same contract type and reward rule as the assassin fleet.
                if ( this.Destination.TypeData.Type == MetaMapNodeType.HomeFleet &&
                     World.Instance.PlayerMustFight_Contract == null && this.DefenseArmadas.Count > 0 && !World.Instance.GhostMode )
                {
                    World.Instance.PlayerMustFight_Contract = Contract.CreateNewOnServerOnly( this,
                        ContractType.DefendYourselfFromAssassinFleet );
                    World.Instance.PlayerMustFight_Contract.BargainingPowerReward = Configuration.PermanentRandom.Next( 460, 620 ) / 2;
                    this.Contracts.Add(World.Instance.PlayerMustFight_Contract);
                }
                break;
            case MetaMapNodeType.TradeFleet:
                // A trade fleet disbands its armadas on any arrival.
                this.DefenseArmadas.Clear();
                break;
        }
    }

    /// <summary>
    /// Uses a shared static scratch list, cleared before and after use. Each building type with a
    /// count above zero is equally likely, however many of it exist. With no buildings, nothing
    /// happens.
    /// </summary>
    public void DestroyRandomBuilding()
    {
        tempStatic_DestroyRandomBuilding.Clear();
        for ( NodeBuildingType i = NodeBuildingType.SolarShield; i < NodeBuildingType.Length; i++ )
        {
            if ( this.Buildings[i] > 0 )
                tempStatic_DestroyRandomBuilding.Add( i );
        }
        if ( tempStatic_DestroyRandomBuilding.Count <= 0 )
            return;
        NodeBuildingType type = tempStatic_DestroyRandomBuilding[Configuration.PermanentRandom.Next( 0, tempStatic_DestroyRandomBuilding.Count )];
        this.Buildings[type]--;
        // Removing one building also triggers that type's sabotage consequences on this node.
        type.GetData().DoSabotageConsequences( this, false, false );
        tempStatic_DestroyRandomBuilding.Clear();
    }
    /// <summary>
    /// Sums building counts over the same type range that DestroyRandomBuilding searches.
    /// </summary>
    public int GetTotalNumberOfBuildings()
    {
        int num = 0;
        for ( NodeBuildingType i = NodeBuildingType.SolarShield; i < NodeBuildingType.Length; i++ )
        {
            num += this.Buildings[i];
        }
        return num;
    }
    /// <summary>
    /// The timer restarts only when the opponent changes, so repeated calls against the same node
    /// keep the running countdown. The opponent is flagged as blocked on every call.
    /// </summary>
    public void ScheduleAutoResolveCombatAgainst( MetaMapNode Opponent )
    {
        if ( this.ScheduledAutoResolveCombatWithNodeID != Opponent.PrimaryKeyID )
        {
            this.ScheduledAutoResolveCombatWithNodeID = Opponent.PrimaryKeyID;
            if (this.TypeData.Type == MetaMapNodeType.AttackFleet)
            {
                this.ScheduledAutoResovleCombatTimer = Configuration.PermanentRandom.Next(30, 45);
            }
            else
            {
                this.ScheduledAutoResovleCombatTimer = Configuration.PermanentRandom.Next(60, 120);
            }
        }
        Opponent.ScheduledAutoResolveCombatBlockingMovement = true;
    }
    /// <summary>
    /// Runs a fight and discards the outcome flags.
    /// </summary>
    private void DoNonPlayerCombatAgainst( MetaMapNode Opponent )
    {
        bool ilost, theylost;
        this.DoNonPlayerCombatAgainst( Opponent, out ilost, out theylost );
    }
    /// <summary>
    /// Only call on the server!
    /// </summary>
    private void DoNonPlayerCombatAgainst( MetaMapNode Opponent, out bool ILostAShip, out bool TheyLostAShip )
    {
        // Without armadas on both sides there is no fight, and neither side loses.
        if (this.DefenseArmadas.Count <= 0 || Opponent.DefenseArmadas.Count <= 0)
        {
            ILostAShip = false;
            TheyLostAShip = false;
            return;
        }
        // Only the first armada of each side takes part, and both can be destroyed in one call. A
        // destroyed armada runs its death logic and is removed. A non-rogue loser's owner then
        // shifts its War attitude by 2 toward the winner's owner, and a winner's owner with
        // Privateering gains +1 Economic on every planet.
        World.Instance.DoAutoResolveCombatBetween( this.DefenseArmadas[0], Opponent.DefenseArmadas[0], this, Opponent );
        if ( this.DefenseArmadas[0].GetHasBeenDestroyed() )
        {
            this.DefenseArmadas[0].DoArmadaDeathBleatLogic( this, Opponent );
            this.DefenseArmadas.RemoveAt( 0 );
            ILostAShip = true;
            if ( !this.TypeData.IsRogueFleet )
            {
                this.Owner.State.ShiftAttitude( Opponent.Owner.Type, AttitudeFactorType.War, 2 );
                if ( Opponent.Owner.State.GetHasCurrentActionOfType(RaceActionType.Privateering))
                {
                    Opponent.Owner.State.DoForPlanets( delegate( MetaMapNode planet )
                    {
                        planet.ShiftRCIValue(RCIBarType.Economic, 1);
                    } );
                }
            }
        }
        else
            ILostAShip = false;
        // Index 0 of the opponent's list is still the armada that fought, because only this node's
        // list changed above.
        if ( Opponent.DefenseArmadas[0].GetHasBeenDestroyed() )
        {
            Opponent.DefenseArmadas[0].DoArmadaDeathBleatLogic( Opponent, this );
            Opponent.DefenseArmadas.RemoveAt( 0 );
            TheyLostAShip = true;
            if ( !Opponent.TypeData.IsRogueFleet )
            {
                Opponent.Owner.State.ShiftAttitude( Owner.Type, AttitudeFactorType.War, 2 );
                if ( Owner.State.GetHasCurrentActionOfType( RaceActionType.Privateering ) )
                {
                    Owner.State.DoForPlanets( delegate( MetaMapNode planet )
                    {
                        planet.ShiftRCIValue( RCIBarType.Economic, 1 );
                    } );
                }
            }
        }
        else
            TheyLostAShip = false;
    }
    /// <summary>
    /// Adds every profession and stockpile amount to the other node and zeroes it here, so totals
    /// are conserved.
    /// </summary>
    public void TransferAllPopulationAndStockpileTo( MetaMapNode Other )
    {
        for ( ProfessionType type = ProfessionType.Children; type < ProfessionType.Length; type++ )
        {
            Other.Population[type] += this.Population[type];
            this.Population[type] = 0;
        }
        for ( StockpileItemType type = StockpileItemType.UncolonizedMoons; type < StockpileItemType.Length; type++ )
        {
            Other.Stockpile[type] += this.Stockpile[type];
            this.Stockpile[type] = 0;
        }
    }
    /// <summary>
    /// A node at exactly Distance is included, since only strictly farther nodes are skipped. The
    /// caller's own node is always within range.
    /// </summary>
    public void DestroyAllNodesWithin( int Distance )
    {
        for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
        {
            MetaMapNode possibleNode = World.Instance.AllMetaMapNodes[i];
            if ( Mat.ApproxDistanceBetweenPointsFast( ZenmevelPoint.FromUnityVector2( this.Location ),
                                                      ZenmevelPoint.FromUnityVector2( possibleNode.Location ), -1 ) > Distance )
                continue;
            // The home fleet is spared while in ghost mode or dispatch.
            if ( possibleNode.TypeData.Type == MetaMapNodeType.HomeFleet )
            {
                if ( World.Instance.GhostMode )
                    continue;
                if ( World.Instance.PlayerIsInDispatch )
                    continue;
            }
            // Major planets run their destruction logic before being marked.
            if (possibleNode.TypeData.IsMajorDockableNode)
                possibleNode.DoPlanetOnDestroyedLogic();
            possibleNode.HasBeenDestroyedByMetaMapAOE = true;
        }
    }

    private void GetNewFleetDestination()
    {
        // The offset depends on the newly set destination, so the destination must be set first.
        SetDestination(this.InnerGetNewFleetDestination());
        PickRandomDestinationOffset();
    }

    /// <summary>
    /// Places the fleet on a ring around its destination: a random angle at the destination radius
    /// plus 0–40. Example: radius 50, draw 20 and angle 0 give (70, 0). With no destination, a
    /// non-positive radius, or collision-based movement, the offset is zero.
    /// </summary>
    private void PickRandomDestinationOffset()
    {
        Vector2 possibleOffset = Vector2.zero;
        if ( this.Destination == null ||
             this.Destination.GetEffectiveRadius() <= 0 ||
             this.TypeData.UsesCollisionInsteadDockingLogic)
        {
            this.SetDestinationOffset( 0, 0, false, false );
            return;
        }
        int radius = this.Destination.GetEffectiveRadius();
        float degreesRadians = Configuration.PermanentRandom.NextFloat( 0, ( float )Math.PI * 2 );
        float distance = Configuration.PermanentRandom.Next(0,40);
        possibleOffset.x = ( float )( Math.Cos( degreesRadians ) * ( distance + radius ) );
        possibleOffset.y = ( float )( Math.Sin( degreesRadians ) * ( distance + radius ) );
        // Up to five checks redraw the offset whenever another node bound for the same destination
        // has a non-zero offset within 30 on both axes. A redraw made after the fifth check is
        // kept without being checked.
        for ( int i = 0; i < 5; i++ )
        {
            bool foundCollision = false;
            World.Instance.DoForNodesMeeting( null, delegate( MetaMapNode node )
            {
                // The captured flag lets the rest of the scan stop doing work once one collision
                // is found.
                if ( foundCollision )
                    return;
                if ( node.Destination != this.Destination )
                    return;
                if ( node == this )
                    return;
                if ( node.DestinationOffset.x == 0 && node.DestinationOffset.y == 0 )
                    return;
                if ( Math.Abs( node.DestinationOffset.x - possibleOffset.x ) >= 30f )
                    return;
                if ( Math.Abs( node.DestinationOffset.y - possibleOffset.y ) >= 30f )
                    return;
                foundCollision = true;
            } );
            if ( foundCollision )
            {
                degreesRadians = Configuration.PermanentRandom.NextFloat( 0, ( float )Math.PI * 2 );
                distance = Configuration.PermanentRandom.Next(0, 40);
                possibleOffset.x = ( float )( Math.Cos( degreesRadians ) * ( distance + radius ) );
                possibleOffset.y = ( float )( Math.Sin( degreesRadians ) * ( distance + radius ) );
            }
            else
                break;
        }
        this.DestinationOffset = possibleOffset;
    }
}
