/*
 * Models one weapon, drone bay or usable ability on a combat ship: per-instance counters
 * (ammunition, drones, charge, disable time, target lock) sit beside the shared type data.
 * DoSystemStep drives each step: it counts down timers, clears the cached range, adds charge and,
 * once charged and allowed, calls ActuallyFireSalvo. ActuallyFireSalvo deploys drones and spawns
 * shots aimed through FindTarget. FindTarget tries an ordered chain of targeting rules, each
 * filtered by GetDoesTargetPassBasicEligibilityTests and GetCanHit. Directly used abilities are
 * checked by GetCanDoDirectUseLogic and carried out by DoDirectUseLogic, and the static scratch
 * lists are shared by every instance.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;
using UnityEngine;

public class ShipSystem
{
    /// <summary>
    /// Shared per-type settings resolved from the ShipSystemType in the constructor; every rule in
    /// this class reads its flags and numbers from here.
    /// </summary>
    public ShipSystemTypeData TypeData;
    /// <summary>
    /// Shots or uses consumed so far. Remaining ammunition is derived as BaseMaxAmmunition minus
    /// this, never stored.
    /// </summary>
    public int SpentAmmunition;
    /// <summary>
    /// Starts at 1200 so a new system is already past any charge time up to 1200 seconds, including
    /// the 1000-second fallback, and can act on its first step. DoSystemStep clamps it down to the
    /// real charge time.
    /// </summary>
    public float SecondsSpentChargingThisShot = 1200f;
    /// <summary>
    /// Drone-bay uses consumed. DoDeployDrone adds one per call, however many drones that call
    /// spawns.
    /// </summary>
    public int SpentDrones;
    /// <summary>
    /// Used only by flagship-ability weapons in DoSystemStep. A true value allows one salvo attempt
    /// and is reset to false as soon as it is read.
    /// </summary>
    public bool IsAuthorizedToFire;
    /// <summary>
    /// Any nonzero value counts as disabled in GetIsDisabled. DoSystemStep counts it down using
    /// step time before charging may resume.
    /// </summary>
    public float IsTemporarilyDisabledForSeconds;
    /// <summary>
    /// Throttle for the expensive part of FindTarget. It is set to 0.5 when the final random-pick
    /// pass finds nothing and counted down in DoSystemStep.
    /// </summary>
    public float SecondsRemainingUntilAnotherFindTargetCheckAllowed;
    /// <summary>
    /// PrimaryKeyID of a locked-on target, or -1 for none. It is set by lock-on weapons after
    /// firing and preferred by FindTarget while that ship stays eligible.
    /// </summary>
    public int LastTargetID = -1;
    public Ship ParentShip;
    /// <summary>
    /// Per-step cache for GetAttackRange; -1 means not yet computed. DoSystemStep resets it each
    /// step, so the first call in a step decides the value, including its IsForActual argument.
    /// </summary>
    private int _thisFrameRangeComputation = -1;

    /// <summary>
    /// Private constructor; callers go through Create or DeserializeFrom. Both need a parent ship
    /// and a type, and both preload the type's images.
    /// </summary>
    private ShipSystem( Ship ParentShip, ShipSystemType Type )
    {
        this.ParentShip = ParentShip;
        this.TypeData = Type.GetData();
        this.PreloadAllImages();
    }
    static CombatEncounter Combat { get { return World.Instance.CurrentCombat; } }

    /// <summary>
    /// Static scratch lists shared by every ShipSystem. Each user clears them, so their contents
    /// are valid only until the next call that reuses the same list.
    /// </summary>
    private static readonly List<Ship> tempStatic_Helper_GetTarget = new List<Ship>();
    /// <summary>
    /// Returned directly by GetEnemyShipsIntersectingInstaFireShot. A caller holding the returned
    /// list will see it cleared and refilled by the next call.
    /// </summary>
    private static readonly List<Ship> tempStatic_GetEnemyShipsIntersectingInstaFireShot = new List<Ship>();
    /// <summary>
    /// Holds the IDs already shot at during the current salvo. It is cleared at the start of each
    /// ActuallyFireSalvo.
    /// </summary>
    private static readonly List<int> tempStatic_excludedTargetIDs = new List<int>();

    public static ShipSystem Create( Ship ParentShip, ShipSystemType Type )
    {
        ShipSystem result = new ShipSystem( ParentShip, Type );
        return result;
    }

    /// <summary>
    /// Writes the type first, then the mutable counters in a fixed order. DeserializeFrom must read
    /// them back in exactly this order; adding a field means changing both.
    /// </summary>
    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        Buffer.AddItem((int)this.TypeData.Type);
        Buffer.AddItem(this.SpentAmmunition);
        Buffer.AddItem(this.SecondsSpentChargingThisShot);
        Buffer.AddItem(this.SpentDrones);
        Buffer.AddItem(this.IsAuthorizedToFire);
        Buffer.AddItem(this.IsTemporarilyDisabledForSeconds);
        Buffer.AddItem(this.SecondsRemainingUntilAnotherFindTargetCheckAllowed);
        Buffer.AddItem(this.LastTargetID);
    }

    public static ShipSystem DeserializeFrom(Ship ParentShip, ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        // The type is read first because the constructor needs it to resolve TypeData before the
        // counters are assigned.
        var Type = (ShipSystemType)InputBuffer.ReadInt32();
        // Object initializers run in source order, so the reads below follow the order SerializeTo
        // wrote them: ammo, charge, drones, authorization, disable time, throttle, last target.
        return new ShipSystem(ParentShip, Type)
        {
            SpentAmmunition = InputBuffer.ReadInt32(),
            SecondsSpentChargingThisShot = InputBuffer.ReadFloat(),
            SpentDrones = InputBuffer.ReadInt32(),
            IsAuthorizedToFire = InputBuffer.ReadBool(),
            IsTemporarilyDisabledForSeconds = InputBuffer.ReadFloat(),
            SecondsRemainingUntilAnotherFindTargetCheckAllowed = InputBuffer.ReadFloat(),
            LastTargetID = InputBuffer.ReadInt32()
        };
    }

    /// <summary>
    /// Passes side, ship, design and pilot to the type data, so power can differ per ship even for
    /// the same system type.
    /// </summary>
    public int GetAttackPower()
    {
        return this.TypeData.GetAttackPower( this.ParentShip.Side, this.ParentShip, this.ParentShip.Design, this.ParentShip.PilotType );
    }

    public int GetMaxAmmunition()
    {
        return this.TypeData.BaseMaxAmmunition;
    }

    /// <summary>
    /// Returns -1 while disabled. Otherwise returns max minus spent, floored at 0: with max 5 and
    /// spent 7 it returns 0. A type with BaseMaxAmmunition 0 also returns 0, so callers first test
    /// BaseMaxAmmunition &gt; 0 before treating this as out of ammo.
    /// </summary>
    public int GetCurrentAmmunition()
    {
        if (this.GetIsDisabled())
            return -1;
        int result = GetMaxAmmunition() - this.SpentAmmunition;
        if ( result < 0 )
            return 0;
        return result;
    }

    /// <summary>
    /// Same pattern as ammunition: -1 while disabled, else MaxDroneCapacity minus SpentDrones,
    /// floored at 0. A type with zero capacity always reports 0 and so never passes the drone
    /// check.
    /// </summary>
    public int GetCurrentDronesRemaining()
    {
        if (this.GetIsDisabled())
            return -1;
        int result = this.TypeData.MaxDroneCapacity - this.SpentDrones;
        if ( result < 0 )
            return 0;
        return result;
    }

    public float GetWeaponFireRate()
    {
        return this.TypeData.GetWeaponFireRate( this.ParentShip, this.ParentShip.Design, this.ParentShip.PilotType );
    }
    
    /// <summary>
    /// A positive OverrideWeaponChargeTime wins outright. Otherwise the charge time is the
    /// reciprocal of the fire rate, e.g. a rate of 0.5 gives 2 seconds. A non-positive rate yields
    /// 1000 seconds, which the initial charge of 1200 still exceeds.
    /// </summary>
    public float GetWeaponChargeTime()
    {
        if ( this.TypeData.OverrideWeaponChargeTime > 0 )
            return this.TypeData.OverrideWeaponChargeTime;
        float fireRateInSeconds = this.GetWeaponFireRate();
        if ( fireRateInSeconds <= 0 )
            return 1000f;
        return 1f / fireRateInSeconds;
    }

    public void PreloadAllImages()
    {
        this.TypeData.PreloadAllImages();
    }

    public void UpdateNonFixedAnimations()
    {

    }

    /// <summary>
    /// Any nonzero value, positive or not, counts as disabled.
    /// </summary>
    public bool GetIsDisabled()
    {
        return ( this.IsTemporarilyDisabledForSeconds != 0 );
    }

    /// <summary>
    /// Returns the first failing reason, or Unknown when every check passes; ActuallyFireSalvo
    /// treats Unknown as permission to deploy. After each local check, a supplied Result that was
    /// not generated by this process and already carries the same reason makes this method report
    /// it too, even when the local condition passes.
    /// </summary>
    public AbilityUseResultType GetCanDoDeployDrone(AbilityUseResult Result)
    {
        if ( this.GetIsDisabled() )
            return AbilityUseResultType.SystemIsDisabled;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsDisabled)
            return AbilityUseResultType.SystemIsDisabled;
        if ( this.GetCurrentDronesRemaining() <= 0 )
            return AbilityUseResultType.SystemHasNoRemainingDrones;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemHasNoRemainingDrones)
            return AbilityUseResultType.SystemHasNoRemainingDrones;
        // The charge check runs only for a positive charge time, so a system with an override of
        // zero and a positive fire rate is still gated by 1/rate.
        if ( this.GetWeaponChargeTime() > 0 && this.SecondsSpentChargingThisShot < this.GetWeaponChargeTime() )
            return AbilityUseResultType.SystemIsStillOnCooldown;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsStillOnCooldown)
            return AbilityUseResultType.SystemIsStillOnCooldown;
        if ( Combat.EMPSecondsRemaining > 0 )
            return AbilityUseResultType.CombatAreaIsEMPd;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatAreaIsEMPd)
            return AbilityUseResultType.CombatAreaIsEMPd;
        // A gravity-well requirement fails when the combat location's GravWellIntensity is zero or
        // less.
        if (this.TypeData.RequiresGravityWell && Combat.Location.GetData().GravWellIntensity <= 0)
            return AbilityUseResultType.DroneTypeRequiresGravityWell;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.DroneTypeRequiresGravityWell)
            return AbilityUseResultType.DroneTypeRequiresGravityWell;
        if ( this.TypeData.IsDisabledDuringDuels && Combat.Scenario.GetData().IsDuelScenario )
            return AbilityUseResultType.IsDisabledDuringDuels;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.IsDisabledDuringDuels)
            return AbilityUseResultType.IsDisabledDuringDuels;
        return AbilityUseResultType.Unknown;
    }

    /// <summary>
    /// Spawns a whole salvo of drones into one new flock on the parent's side.
    /// NumberOfShotsPerSalvo is floored at 1, so a misconfigured 0 still deploys one drone.
    /// </summary>
    public void DoDeployDrone()
    {
        int NumberOfShotsPerSalvo = this.TypeData.NumberOfShotsPerSalvo;
        if ( NumberOfShotsPerSalvo < 1 )
            NumberOfShotsPerSalvo = 1;

        Flock newFlock = this.ParentShip.Side.GetNewFlock();
        newFlock.Behavior = this.TypeData.DeployDrone_Behavior;
        // Only Buddy flocks get tied to the deploying ship's ID. Every other behavior leaves
        // AIRelatedShipID untouched.
        switch (newFlock.Behavior)
        {
            default:
            {

            }
            break;
            case FlockBehaviorType.Buddy:
            {
                newFlock.AIRelatedShipID = this.ParentShip.PrimaryKeyID;
            }
            break;
        }
        newFlock.Formation = this.TypeData.DeployDrone_Formation;

        // With NumberOfShotsPerSalvo 3, three drones spawn and three use sounds play, but
        // SpentDrones rises by only one below.
        for ( int i = 0; i < NumberOfShotsPerSalvo; i++ )
        {
            Ship newDrone = Ship.CreateNewOnServerOnly( newFlock, this.TypeData.CanDeployDroneOfType, this.ParentShip.PilotType, null );
            // Drones start at the parent's position and fade in for one second from a random
            // drone-bay offset. GetDoesTargetPassBasicEligibilityTests rejects them as targets
            // until RemainingFadeInTime reaches zero.
            newDrone.SetWorldLocation( this.ParentShip.WorldLocation );

            newDrone.RemainingFadeInTime = 1f;
            newDrone.FadingInFromOffset = this.ParentShip.GetRandomDroneBayOffset();
            this.PlayOnUseSound();
        }
        this.SpentDrones++;
    }

    /// <summary>
    /// Tries the rules in a fixed priority order and returns the first hit: an eligible Attack
    /// order target, then the locked LastTargetID, then the specialised scans below, then a random
    /// eligible ship. JustCheckingToSeeIfCanFireAtAll is passed inverted as the "actually firing"
    /// flag. It also skips the costly intersect scan.
    /// </summary>
    public Ship FindTarget(List<int> ExcludedTargetIDs, bool JustCheckingToSeeIfCanFireAtAll)
    {
        
        // An explicit Attack order beats everything else. It is tested as a direct order, which
        // relaxes the player-never-autotargets and wanderer filters.
        FlockOrder order = this.ParentShip.Flock.GetCurrentValidOrder();
        if (order != null)
        {
            switch (order.TypeData.Type)
            {
                case FlockOrderType.Attack:
                {
                    Ship orderTarget = Combat.GetShipByID( order.RelatedShipID );
                    if ( this.GetDoesTargetPassBasicEligibilityTests( orderTarget, ExcludedTargetIDs, true, !JustCheckingToSeeIfCanFireAtAll, true ) )
                    {
                        // Moving to an ordered target drops any lock on a different ship, so the
                        // lock cannot pull fire back afterwards.
                        if ( this.LastTargetID != -1 && this.LastTargetID != orderTarget.PrimaryKeyID )
                            this.LastTargetID = -1;
                        return orderTarget;
                    }
                }
                break;
            }
        }
        
        // Types that only target the nearest flagship never reuse a lock and always rescan for the
        // nearest one. For other types, a lock that is gone or no longer eligible is cleared here.
        if ( this.LastTargetID != -1 && !this.TypeData.OnlyTargetsNearestFlagship )
        {
            Ship lastTarget = Combat.GetShipByID( this.LastTargetID );
            if ( lastTarget == null || this.GetDoesTargetPassBasicEligibilityTests( lastTarget, ExcludedTargetIDs, true, !JustCheckingToSeeIfCanFireAtAll, true ) == false )
                this.LastTargetID = -1;
            else
                return lastTarget;
        }

        // A cloaked ship does not pick new targets unless the system is a flagship ability. Orders
        // and locks above are still honored.
        if ( this.ParentShip.CloakingType == CloakingType.Cloaking && this.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.None )
            return null;

        // While the throttle is running, every scan below is skipped. Only orders and the lock can
        // still supply a target.
        if ( this.SecondsRemainingUntilAnotherFindTargetCheckAllowed > 0 )
            return null;

        // Finds the closest eligible ship by approximate distance. Eligibility already requires a
        // flagship type because OnlyTargetsNearestFlagship is set.
        if ( this.TypeData.OnlyTargetsNearestFlagship )
        {
            Ship bestTarget = null;
            Ship.ProcessorDelegate method = delegate( Ship drone )
            {
                if ( !this.GetDoesTargetPassBasicEligibilityTests( drone, ExcludedTargetIDs, false, !JustCheckingToSeeIfCanFireAtAll, true ) )
                    return;
                if (bestTarget == null || Mat.ApproxDistanceBetweenPointsFast(ParentShip.WorldLocation, bestTarget.WorldLocation) > Mat.ApproxDistanceBetweenPointsFast(ParentShip.WorldLocation, drone.WorldLocation))
                    bestTarget = drone;
            };
            // Every scan visits ships friendly to the parent's side when the type targets allies,
            // and hostile ships otherwise.
            if ( this.TypeData.TargetsAlliedDrones )
                this.ParentShip.Side.DoForShipsIAmFriendlyTowards( method );
            else
                this.ParentShip.Side.DoForShipsIAmHostileTowards( method );
            if ( bestTarget != null )
                return bestTarget;
        }

        // Picks the eligible ship with the greatest current hull strength. Ties keep the first one
        // visited.
        if ( this.TypeData.TargetsHighestHealthTarget )
        {
            Ship bestTarget = null;
            Ship.ProcessorDelegate method = delegate( Ship drone )
            {
                if ( !this.GetDoesTargetPassBasicEligibilityTests( drone, ExcludedTargetIDs, false, !JustCheckingToSeeIfCanFireAtAll, true ) )
                    return;
                if ( bestTarget == null || drone.GetCurrentHullStrength() > bestTarget.GetCurrentHullStrength() )
                    bestTarget = drone;
            };
            if ( this.TypeData.TargetsAlliedDrones )
                this.ParentShip.Side.DoForShipsIAmFriendlyTowards( method );
            else
                this.ParentShip.Side.DoForShipsIAmHostileTowards( method );
            if ( bestTarget != null )
                return bestTarget;
        }

        // A possible centerpiece always beats a non-centerpiece. Between two ships of the same
        // kind, the higher current hull wins.
        if ( this.TypeData.TargetsCenterpiecesFirst )
        {
            Ship bestTarget = null;
            Ship.ProcessorDelegate method = delegate( Ship drone )
            {
                if ( !this.GetDoesTargetPassBasicEligibilityTests( drone, ExcludedTargetIDs, false, !JustCheckingToSeeIfCanFireAtAll, true ) )
                    return;
                if ( bestTarget == null )
                {
                    bestTarget = drone;
                }
                else if ( bestTarget.Design.TypeData.MayBeCenterpiece == false && drone.Design.TypeData.MayBeCenterpiece == true )
                {
                        bestTarget = drone;
                }
                else if ( bestTarget.Design.TypeData.MayBeCenterpiece == drone.Design.TypeData.MayBeCenterpiece && drone.GetCurrentHullStrength() > bestTarget.GetCurrentHullStrength() )
                    bestTarget = drone;
            };
            if ( this.TypeData.TargetsAlliedDrones )
                this.ParentShip.Side.DoForShipsIAmFriendlyTowards( method );
            else
                this.ParentShip.Side.DoForShipsIAmHostileTowards( method );
            if ( bestTarget != null )
                return bestTarget;
        }

        // For shield-piercing or shield-bonus weapons, takes the first eligible ship with shields
        // up. The early return stops all work once one is found.
        if ( this.TypeData.DamageThroughShieldsMultiplier > 0 || this.TypeData.DamageMultiplierWhenHittingShields > 1 )
        {
            Ship bestTarget = null;
            Ship.ProcessorDelegate method = delegate( Ship drone )
            {
                if ( bestTarget != null )
                    return;
                if (drone.GetCurrentShieldStrength() <= 0)
                    return;
                if ( !this.GetDoesTargetPassBasicEligibilityTests( drone, ExcludedTargetIDs, false, !JustCheckingToSeeIfCanFireAtAll, true ) )
                    return;
                bestTarget = drone;
            };
            if ( this.TypeData.TargetsAlliedDrones )
                this.ParentShip.Side.DoForShipsIAmFriendlyTowards( method );
            else
                this.ParentShip.Side.DoForShipsIAmHostileTowards( method );
            if ( bestTarget != null )
                return bestTarget;
        }

        // For beam weapons that hit every ship on the line, picks the candidate whose beam would
        // pass through the most other hostile ships. It is skipped when merely checking whether
        // firing is possible.
        if ( this.TypeData.HitsAllIntersectingTargets && !JustCheckingToSeeIfCanFireAtAll )
        {
            int highestTargetCount = -1;
            Ship highestTargetCountTarget = null;
            Ship.ProcessorDelegate method = delegate( Ship drone )
            {
                if ( !this.GetDoesTargetPassBasicEligibilityTests( drone, ExcludedTargetIDs, false, !JustCheckingToSeeIfCanFireAtAll, true ) )
                    return;
                // The angle is measured from the parent to the candidate. The count excludes the
                // candidate itself and always comes from hostile ships, even for allied-targeting
                // types.
                List<Ship> shipsIntersectingForTest = this.GetEnemyShipsIntersectingInstaFireShot(this.ParentShip.WorldLocation.GetAngleToDegrees(drone.WorldLocation), drone);
                int currentTargets = shipsIntersectingForTest.Count;
                if ( currentTargets > highestTargetCount )
                {
                    highestTargetCount = currentTargets;
                    highestTargetCountTarget = drone;
                }
            };
            if ( this.TypeData.TargetsAlliedDrones )
                this.ParentShip.Side.DoForShipsIAmFriendlyTowards( method );
            else
                this.ParentShip.Side.DoForShipsIAmHostileTowards( method );
            // Empties the shared list filled by the per-candidate calls above so no stale ships
            // remain for the next user.
            tempStatic_GetEnemyShipsIntersectingInstaFireShot.Clear();
            if ( highestTargetCountTarget != null )
                return highestTargetCountTarget;
        }
        
        // Fallback: collects every targetable, eligible ship and picks one at random.
        tempStatic_Helper_GetTarget.Clear();
        {
            Ship.ProcessorDelegate method = delegate( Ship drone )
            {
                if ( !drone.GetMayBeTargeted() )
                    return;
                if ( !this.GetDoesTargetPassBasicEligibilityTests( drone, ExcludedTargetIDs, false, !JustCheckingToSeeIfCanFireAtAll, true ) )
                    return;
                tempStatic_Helper_GetTarget.Add( drone );
            };
            if ( this.TypeData.TargetsAlliedDrones )
                this.ParentShip.Side.DoForShipsIAmFriendlyTowards( method );
            else
                this.ParentShip.Side.DoForShipsIAmHostileTowards( method );
        }
        // With nothing eligible, the throttle is set so the scans are not repeated for another
        // half second of step time.
        if ( tempStatic_Helper_GetTarget.Count <= 0 )
        {
            this.SecondsRemainingUntilAnotherFindTargetCheckAllowed = 0.5f; 
            return null;
        }

        // Uses the combat random stream. The shared list is cleared straight after so it holds no
        // ships between calls.
        Ship result = tempStatic_Helper_GetTarget[ World.Instance.CombatRandom.Next( 0, tempStatic_Helper_GetTarget.Count ) ];
        tempStatic_Helper_GetTarget.Clear();
        return result;
    }

    /// <summary>
    /// The beam runs from the parent's position along the given angle for the base range of
    /// RangeActual, not the modified value from GetAttackRange.
    /// </summary>
    public void GetBeamEndpoints(float BeamAngleDegrees, out ZenmevelPoint originPoint_World, out ZenmevelPoint targetPoint_World )
    {
        originPoint_World = ZenmevelPoint.FromUnityVector2( this.ParentShip.WorldLocation );
        Vector2 toPoint = originPoint_World.GetPointAtAngleAndDistance(BeamAngleDegrees, this.TypeData.RangeActual.GetData().Range).ToVector2();
        targetPoint_World = ZenmevelPoint.FromUnityVector2(toPoint);
    }

    /// <summary>
    /// Collects hostile ships other than PrimaryTarget whose shot box the beam line crosses. The
    /// result is the shared static list, so use it before the next call.
    /// </summary>
    public List<Ship> GetEnemyShipsIntersectingInstaFireShot(float BeamAngleDegrees, Ship PrimaryTarget)
    {
        List<Ship> result = tempStatic_GetEnemyShipsIntersectingInstaFireShot;
        result.Clear();
        this.ParentShip.Side.DoForShipsIAmHostileTowards( delegate( Ship drone )
            {
                if (drone == PrimaryTarget)
                    return;
                if (!Helper_GetDoesLineIntersectWithShip(BeamAngleDegrees, drone))
                    return;
                result.Add( drone );
            } );
        return result;
    }

    public bool Helper_GetDoesLineIntersectWithShip(float BeamAngleDegrees, Ship Ship)
    {
        ZenmevelPoint originPoint_World;
        ZenmevelPoint targetPoint_World;

        this.GetBeamEndpoints( BeamAngleDegrees, out originPoint_World, out targetPoint_World );

        // Builds a square box of side 2 × CollisionRadiusShot centred on the ship, with corners
        // rounded to integers. A ship at (100.4, 50) with radius 20 gives X 80, Y 30, 40 by 40.
        ZenmevelRectangle rect = ZenmevelRectangle.AllZerosInstance;
        rect.X = Mathf.RoundToInt(Ship.WorldLocation.x - (float)Ship.Design.TypeData.CollisionRadiusShot);
        rect.Y = Mathf.RoundToInt(Ship.WorldLocation.y - (float)Ship.Design.TypeData.CollisionRadiusShot);
        rect.Width = Ship.Design.TypeData.CollisionRadiusShot * 2;
        rect.Height = Ship.Design.TypeData.CollisionRadiusShot * 2;
        var wasHit = Mat.LineIntersectsRectangle(rect.X, rect.Y, rect.Width, rect.Height, originPoint_World, targetPoint_World);

        return wasHit;
    }

    /// <summary>
    /// Ordered filters; the first failure rejects the target. Range and firing-arc tests apply only
    /// when CareAboutRangesAndSoForth is true, and every call in this class passes true.
    /// </summary>
    public bool GetDoesTargetPassBasicEligibilityTests( Ship target, List<int> ExcludedTargetIDs = null, bool IsDirectOrder = false, bool IsActuallyForShotFiredAsOpposedToCheckingToSeeIfWeWantToFire = false, bool CareAboutRangesAndSoForth = false )
    {
        if ( target == null )
            return false;
        // Ships still fading in, such as freshly deployed drones, cannot be targeted.
        if (target.RemainingFadeInTime > 0)
            return false;
        if ( target.Design.TypeData.ImmuneToAllDamage )
            return false;
        if (this.TypeData.OnlyTargetsNearestFlagship && !target.Design.TypeData.IsFlagshipType)
            return false;
        // Powerups can be targeted only after they are captured.
        if ( target.Design.TypeData.IsPowerup && !target.IsCaptured )
            return false;
        if ( target.PlayerNotAllowedToShoot && this.ParentShip.Side.IsPlayerSide )
            return false;
        // The scale window is inclusive: a target passes when its scale lies between
        // CanOnlyTargetShipsOfScaleAndUp and CanOnlyTargetShipsOfScaleAndDown.
        if ( target.Design.TypeData.Scale > this.TypeData.CanOnlyTargetShipsOfScaleAndDown )
            return false;
        if ( target.Design.TypeData.Scale < this.TypeData.CanOnlyTargetShipsOfScaleAndUp )
            return false;
        if ( !this.GetCanHit(target) )
            return false;
        if ( !this.TypeData.FiresFromAnyRange && CareAboutRangesAndSoForth )
        {
            // The range comes from the per-step cache, so the first caller in a step fixes it. The
            // extra argument passed to the distance helper is the range itself.
            int attackRange = this.GetAttackRange( IsActuallyForShotFiredAsOpposedToCheckingToSeeIfWeWantToFire );
            if (Mat.ApproxDistanceBetweenPointsFast(this.ParentShip.WorldLocation, target.WorldLocation, attackRange) > attackRange)
                return false;
        }
        // The player-never-autotargets filter is lifted only when a flagship acts on a direct
        // order. Any other shooter on the player side still skips such ships.
        if ( !IsDirectOrder || !this.ParentShip.Design.TypeData.IsFlagshipType )
        {
            if ( target.Design.TypeData.PlayerNeverAutoTargets && this.ParentShip.Side.IsPlayerSide )
                return false;
        }
        if ( !IsDirectOrder && 
            target.Design.TypeData.DoNotAutotargetIfWanderer &&
            target.Flock.Behavior == FlockBehaviorType.Wanderer
            )
            return false;
        // A weapon with a damage type skips targets that would take no hull damage from it.
        if ( this.TypeData.DamageType != DamageType.None )
        {
            if (target.GetIncomingHullDamageMultiplier(this.TypeData.DamageType) <= 0)
                return false;
        }
        if (ExcludedTargetIDs != null && ExcludedTargetIDs.Contains(target.PrimaryKeyID))
            return false;
        switch ( target.CloakingType )
        {
            // Cloaked targets are always rejected.
            case CloakingType.Cloaking: return false;
            case CloakingType.Shadow:
            {
                if (this.ParentShip.CloakingType != CloakingType.Shadow)
                    return false;
            }
            break;
        }
        // The firing-arc test runs after the cheaper tests and only when ranges matter.
        if ( !this.GetIsPointInFiringArc(target.WorldLocation.ToZenmevelPoint()) && CareAboutRangesAndSoForth )
            return false;
        return true;
    }

    /// <summary>
    /// Uses the player list for player-side ships or when the type has no enemy list, and the enemy
    /// list otherwise. An empty entry means no sound. FrivolousRandom is used, so choosing a sound
    /// does not draw from CombatRandom.
    /// </summary>
    public void PlayOnUseSound()
    {
        if (this.ParentShip == null)
            return;
        string[] collection;
        if (this.TypeData.EnemySystemUseSounds == null || this.ParentShip.Side.IsPlayerSide)
            collection = this.TypeData.PlayerSystemUseSounds;
        else
            collection = this.TypeData.EnemySystemUseSounds;
        if ( collection == null || collection.Length == 0 )
            return;
        string soundString = collection[ Configuration.FrivolousRandom.Next( 0, collection.Length ) ];
        if ( soundString == string.Empty )
            return;
        // Volume is scaled by the combat according to the ship's location, its side and whether it
        // is the player's own ship.
        Game.Instance.PlaySound( soundString, Combat.GetContextualSoundMultiplier( ParentShip.WorldLocation, this.ParentShip.Side.IsPlayerSide, this.ParentShip == World.Instance.CurrentCombat.PlayerShip ) );
    }


    /// <summary>
    /// Draws a range ring or cone. RangesAlreadyDrawnForShip, when given, lets one ship skip
    /// drawing the same radius twice; the list is added to here.
    /// </summary>
    public void RenderAttackRange( UnityRenderer R, List<int> RangesAlreadyDrawnForShip, bool AllowDrawingOfAnyPlayerAbility  )
    {
        if ( this.TypeData.DoesNotDrawRangeCircle )
            return;
        if ( this.TypeData.RangeActual == WeaponRange.Melee )
            return;
        // On player-only ships, unless drawing every ability is allowed, only the currently
        // selected direct-fire weapon shows its range.
        if ( this.ParentShip.Design.TypeData.CanOnlyBePlayerShip && !AllowDrawingOfAnyPlayerAbility )
        {
            if ( this.TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.DirectFireWeapon || World.Instance.HomeFleet.CurrentDirectFireWeaponIndex != this.ParentShip.GetIndexOfDirectFireWeapon( this ) )
                return;
        }
        // Values of zero or less, or above ten million, are treated as no drawable range.
        int attackRange = this.GetAttackRange( true );
        if ( attackRange <= 0 )
            return;
        if ( attackRange > 10000000 )
            return;
        ZenmevelPoint baseCirclePoint = ZenmevelPoint.FromUnityVector2( this.ParentShip.WorldLocation );
        ZenmevelPoint drawPoint = Game.Instance.PointToCursor(baseCirclePoint);
        int range = attackRange;
        // Direct-fire weapons without insta-fire shots draw the distance their shots actually
        // travel. ActuallyFireSalvo sets RangeToLive to the attack range times the same
        // multiplier.
        if (this.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.DirectFireWeapon && !this.TypeData.ShotType.GetData().UsesInstaFireAnimation)
            range = Mathf.RoundToInt((float)range * (float)this.TypeData.RangeToLiveMultiplier);

        if ( RangesAlreadyDrawnForShip == null || !RangesAlreadyDrawnForShip.Contains( range ) )
        {
            if ( RangesAlreadyDrawnForShip != null )
                RangesAlreadyDrawnForShip.Add( range );
            float scale = 1f;
            bool isCone = this.TypeData.Cone != FiringCone.Unlimited;
            GameImage baseImage = null;
            // Picks the nearest-sized base image and scales it to the range. For range 420 the 400
            // image is used at scale 1.05 before zoom; ranges above 589 use the 800 image.
            if ( range <= 349 )
            {
                if ( isCone )
                    baseImage = Circle.Cone300.Image;
                else
                    baseImage = Circle.Circle300.Image;
                scale = (float)range / 300f;
            }
            else if ( range <= 449 )
            {
                if ( isCone )
                    baseImage = Circle.Cone400.Image;
                else
                    baseImage = Circle.Circle400.Image;
                scale = (float)range / 400f;
            }
            else if ( range <= 589 )
            {
                if ( isCone )
                    baseImage = Circle.Cone500.Image;
                else
                    baseImage = Circle.Circle500.Image;
                scale = (float)range / 500f;
            }
            else
            {
                if ( isCone )
                    baseImage = Circle.Cone800.Image;
                else
                    baseImage = Circle.Circle800.Image;
                scale = (float)range / 800f;
            }
            scale *= Game.Instance.Zoom;

            float angle = 0;
            // Cone images are turned a further 90 degrees from the ship's facing; full circles use
            // the facing as is.
            if ( isCone )
                angle = (float)Mat.SafeAngleAddDegrees( 90.0, (double)Mat.RadiansToDegrees((float)this.ParentShip.CurrentAngleRadians) );
            else
                angle = Mat.RadiansToDegrees((float)this.ParentShip.CurrentAngleRadians);
            bool isHalfInteresting = false;
            // Ranges of sides not hostile to the player are hue-shifted and drawn with a different
            // shader.
            if ( !this.ParentShip.Side.GetIsHostileTowardsPlayer() )
            {
                isHalfInteresting = true;
                R.NextHueShift = 0.55f;
            }
            
            R.DrawImageScaled( baseImage, drawPoint.X, drawPoint.Y, ColorMath.White,
                isHalfInteresting ? ShaderType.TintPainter2_ThreeQuarterMono : ShaderType.TintPainter2_HalfInteresting, 
                angle, 0f,
                scale, DrawFrom.CenterScreen, DrawLayer.Combat_AttackRangesUnsorted );
        }
    }

    /// <summary>
    /// Returns the cached value after the first call in a step. The cache is cleared only by
    /// DoSystemStep, so values computed outside a step persist until the next step.
    /// </summary>
    public int GetAttackRange( bool IsForActual )
    {
        if ( this._thisFrameRangeComputation == -1 )
            this._thisFrameRangeComputation = this.TypeData.GetAttackRange( this.ParentShip.Side, this.ParentShip, this.ParentShip.Design, this.ParentShip.PilotType, IsForActual );
        return this._thisFrameRangeComputation;
    }

    public int GetShotSpeed()
    {
        return this.TypeData.GetShotSpeed( this.ParentShip.Side, this.ParentShip, this.ParentShip.Design, this.ParentShip.PilotType );
    }

    /// <summary>
    /// Per-step update. The order matters: the throttle counts down, the range cache is cleared,
    /// disable time consumes step time, charge builds from what is left, and only then is firing
    /// considered.
    /// </summary>
    public void DoSystemStep(float EffectiveDeltaTime)
    {
        // Systems that only fire on death skip everything, including their timers.
        if (this.TypeData.OnlyFiresOnDeath)
            return;

        float effectiveDeltaTime = EffectiveDeltaTime;

        if (this.SecondsRemainingUntilAnotherFindTargetCheckAllowed > 0)
        {
            this.SecondsRemainingUntilAnotherFindTargetCheckAllowed -= EffectiveDeltaTime;
            if (this.SecondsRemainingUntilAnotherFindTargetCheckAllowed < 0)
                this.SecondsRemainingUntilAnotherFindTargetCheckAllowed = 0;
        }

        this._thisFrameRangeComputation = -1;

        // Disable time is paid first and only the remainder charges the weapon. With 0.3 s
        // disabled and a 1.0 s step, the system is re-enabled and gains 0.7 s of charge.
        if (this.IsTemporarilyDisabledForSeconds > 0 )
        {
            float time = effectiveDeltaTime;
            if (time > this.IsTemporarilyDisabledForSeconds)
                time = this.IsTemporarilyDisabledForSeconds;
            this.IsTemporarilyDisabledForSeconds -= time;
            if (this.IsTemporarilyDisabledForSeconds < 0)
                this.IsTemporarilyDisabledForSeconds = 0;
            effectiveDeltaTime -= time;
            if (effectiveDeltaTime <= 0)
                return;
        }

        if (this.GetIsDisabled())
            return;

        // Charge builds until it reaches the charge time, then is clamped to exactly that value. A
        // system that cannot fire this step stays fully charged and retries on the next step.
        this.SecondsSpentChargingThisShot += effectiveDeltaTime;
        if (this.SecondsSpentChargingThisShot < this.GetWeaponChargeTime())
            return;

        this.SecondsSpentChargingThisShot = this.GetWeaponChargeTime();

        // Drone bays that are flagship abilities never auto-deploy here.
        if (this.TypeData.Category == ShipSystemCategory.DroneBay && this.TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.None)
            return;
        // Flagship weapons need one authorization per salvo. The flag is consumed before firing,
        // so it is used up even when no shot results.
        if ( this.TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.None && this.TypeData.Category == ShipSystemCategory.Weapon )
        {
            if ( !this.IsAuthorizedToFire )
                return;
            this.IsAuthorizedToFire = false;
        }

        bool canFireRightNow = false;

        switch (this.TypeData.Category)
        {
            case ShipSystemCategory.Weapon:
                canFireRightNow = this.TypeData.ShotType != ShotType.None;
                break;
            case ShipSystemCategory.DroneBay:
                canFireRightNow = true;
                break;
            case ShipSystemCategory.PlayerDirectedWeapon:
            {
                // The player's ship fires a player-directed weapon only while it is the selected
                // direct-fire weapon; other ships skip that check. Firing needs the left button
                // held down while the cursor is outside every shown window.
                if ( this.ParentShip != World.Instance.CurrentCombat.PlayerShip || World.Instance.HomeFleet.CurrentDirectFireWeaponIndex == this.ParentShip.GetIndexOfDirectFireWeapon( this ) )
                    canFireRightNow = ZenmevelMouseInput.Instance.LeftBeingHeldDown && !ZenmevelGUIManager.Instance.GetIsPointWithinAShownWindow(ZenmevelMouseInput.Instance.ScreenPoint.ToVector2());
            }
            break;
        }

        if (canFireRightNow)
        {
            // Re-checks the lock. If FindTarget no longer returns the locked ship, the lock is
            // dropped.
            if ( this.LastTargetID != -1 )
            {
                Ship target = this.FindTarget( null, true );
                if (target != null && target.PrimaryKeyID == this.LastTargetID)
                    effectiveDeltaTime *= 10;
                else
                    this.LastTargetID = -1;
            }

            // Ammunition is spent and the charge reset only when at least one shot or drone
            // actually went out. A failed salvo keeps the full charge.
            if ( this.ActuallyFireSalvo() )
            {
                if (this.TypeData.BaseMaxAmmunition > 0)
                    this.SpentAmmunition++;
                this.SecondsSpentChargingThisShot = 0;
            }
        }
    }

    /// <summary>
    /// Runs one loop pass per NumberOfShotsPerSalvo, which is not floored here, so 0 fires nothing.
    /// Each pass may deploy drones and then spawn one shot. Returns true when anything was
    /// launched.
    /// </summary>
    public bool ActuallyFireSalvo()
    {
        bool hasFiredAtLeastOnce = false;
        var ammoMax = this.TypeData.BaseMaxAmmunition;

        int numShotsPerSalvo = this.TypeData.NumberOfShotsPerSalvo;

        tempStatic_excludedTargetIDs.Clear();

        for ( int i = 0; i < numShotsPerSalvo; i++ )
        {
            Ship target = null;

            // Every pass re-checks drone deployment, so with 3 shots per salvo and enough
            // capacity, three DoDeployDrone calls spawn nine drones and use three charges.
            if (this.GetCanDoDeployDrone(null) == AbilityUseResultType.Unknown)
            {
                this.DoDeployDrone();
                hasFiredAtLeastOnce = true;
            }

            // Systems with no attack power, like pure drone bays, skip the shot but keep looping
            // so drone deployment can continue.
            if (this.GetAttackPower() <= 0)
                continue;

            // Out of ammunition ends the salvo. GetCurrentAmmunition returns -1 while disabled,
            // which also stops it.
            if ( ammoMax > 0 && this.GetCurrentAmmunition() <= 0 )
                break;

            Vector2 targetPoint = ZenmevelPoint.ZeroZeroPoint.ToVector2();
            if ( this.TypeData.Category == ShipSystemCategory.PlayerDirectedWeapon )
                targetPoint = ZenmevelMouseInput.Instance.WorldPoint.ToVector2();
            else
            {
                // Targets already shot this salvo are excluded when FiresAtMostOneShotPerTarget is
                // set. With no target left, the rest of the salvo is dropped.
                target = this.FindTarget( tempStatic_excludedTargetIDs, false );
                if ( target == null )
                    break;
                targetPoint = target.WorldLocation;
            }
            

            Shot newShot = Shot.Create( this.TypeData.ShotType );

            newShot.SetWorldLocation( this.ParentShip.WorldLocation );
            
            newShot.Origin = this;

            if ( this.TypeData.Category == ShipSystemCategory.PlayerDirectedWeapon )
                newShot.CurrentAngleRadians = Mat.DegreesToRadiansD( newShot.Origin.ParentShip.WorldLocation.GetAngleToDegrees( targetPoint ) );
            else
                newShot.Target = target;
            newShot.AttackPower = this.GetAttackPower();
            newShot.ToHitChance = 100;
            // Sequential salvos stagger entry by index: the first shot has no delay, and the third
            // waits 0.4 to 0.6 seconds.
            if ( this.TypeData.FiresSalvoSequentially )
                newShot.RemainingDelayUntilEntersSim = i * World.Instance.CombatRandom.NextFloat( 0.2f, 0.3f );
            newShot.RangeToLive = this.GetAttackRange( true ) * this.TypeData.RangeToLiveMultiplier;
            newShot.RangeToNotCollideWithDebris = 100;
            // Planetary bombing and dumbfire angles are set after aiming and replace any
            // target-based angle. The spread, sine and beam steps below can still adjust them.
            if (this.TypeData.IsPlanetaryBombingWeapon)
                newShot.CurrentAngleRadians = Mathf.PI / 2;
            if ( this.TypeData.IsDumbfire )
                newShot.CurrentAngleRadians = this.ParentShip.CurrentAngleRadians;

            Combat.Shots.Add( newShot );

            //play the shot fired sound
            newShot.PlayJustFiredSound();

            //apply environmental changes based on damage type
            if ( this.TypeData.DoesEnvironmentalDamage )
            {
                // Environmental weapons matter only inside a gravity well. Each shot lowers the
                // node's Environmental bar by 4 and raises the owner's nuclear-usage influence by
                // 4.
                if ( Combat.Location.GetData().GravWellIntensity > 0 )
                {
                    Combat.RelatedContract.ParentNode.ShiftRCIValue( RCIBarType.Environmental, -4, false );
                    Combat.RelatedContract.ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.UsageOfNuclearWeaponsInOrbit, 4, false );
                }
            }

            if (target != null)
            {
                target.Flock.HasBeenFiredUpon = true;
                if ( this.ParentShip.CloakingType == CloakingType.Cloaking )
                    target.PanicCheck_FiredOnByDecloakingShip();
                //we don't bother to verify that it hit or miss, since for this purpose missing an attack that you intentionally fired on a target is still a solid shot at provoking a reaction

                if ( this.TypeData.IsLockOnWeapon )
                    this.LastTargetID = target.PrimaryKeyID;

                // Records that a possible centerpiece ship has shot straight at the player ship.
                if ( this.ParentShip.Design.TypeData.MayBeCenterpiece && target == Combat.PlayerShip )
                    Combat.EnemyShipHasDirectlyFiredOnPlayerShip = true;
            }

            // Per-index angle offsets give spread patterns. When the spread follows the cursor,
            // the offset is scaled by cursor distance over 1000, clamped to 0.1 to 1: at 400
            // units, a 20-degree offset becomes 8.
            if (this.TypeData.ForcedAngleOffsetDegreesByShotIndex != null &&
                this.TypeData.ForcedAngleOffsetDegreesByShotIndex.Length > i )
            {
                float angle = this.TypeData.ForcedAngleOffsetDegreesByShotIndex[ i ];
                if ( this.TypeData.SalvoSpreadRespondsToPlayerDirection )
                {
                    int distanceFromCursor = this.ParentShip.WorldLocation.GetDistanceTo( ZenmevelMouseInput.Instance.WorldPoint, false );
                    int minRange = 1000;
                    float scaler = ( (float)distanceFromCursor / (float)minRange );
                    if ( scaler < 0.1f ) scaler = 0.1f;
                    if ( scaler > 1f ) scaler = 1f;
                    angle *= scaler;
                }
                // The final heading is the angle from the shot to the target point plus the
                // offset, minus 90 degrees, wrapped by SafeAngleAddDegrees and converted to
                // radians.
                newShot.CurrentAngleRadians = Mat.DegreesToRadiansD( Mat.SafeAngleAddDegrees( (double)newShot.GetAngleTo( targetPoint ), (double)( angle - 90 ) ) );
            }

            if ( this.TypeData.BurstAngles != null &&
                this.TypeData.BurstAngles.Length > i )
            {
                // Stores the per-index burst angle, wrapped and converted to radians, on the shot
                // for later use.
                newShot.LatentBurstAngle = (float)Mat.DegreesToRadiansD( Mat.SafeAngleAddDegrees( 0f, this.TypeData.BurstAngles[i] ) );
            }
            
            // Sine-wave shots take their magnitude by index and a heading 90 degrees off the
            // target line. Their start and target points are recorded on the shot.
            if ( this.TypeData.ShotSineMagnitude != null &&
                this.TypeData.ShotSineMagnitude.Length > i )
            {
                newShot.SineMagnitude = this.TypeData.ShotSineMagnitude[i];
                newShot.CurrentAngleRadians = Mat.DegreesToRadiansD( Mat.SafeAngleAddDegrees( newShot.GetAngleTo( targetPoint ), -90 ) );
                newShot.Sine_OriginPoint = ZenmevelPoint.FromUnityVector2( newShot.WorldLocation );
                newShot.Sine_TargetPoint = ZenmevelPoint.FromUnityVector2(targetPoint);
            }

            if (this.TypeData.FiresAtMostOneShotPerTarget && target != null)
                tempStatic_excludedTargetIDs.Add(target.PrimaryKeyID);

            // The hit roll happens at launch. HasRolledToHit marks the shot as already decided.
            if (World.Instance.CombatRandom.Next(0, 100) > newShot.ToHitChance)
                newShot.HasMissed = true;
            newShot.HasRolledToHit = true;

            // Insta-fire shots resolve at once: the main target and, for line-hitting types, every
            // other hostile ship crossed by the beam are hit now. The shared list is cleared
            // afterwards.
            if ( newShot.TypeData.UsesInstaFireAnimation )
            {
                newShot.BeamAngleDegrees = this.ParentShip.WorldLocation.GetAngleToDegrees( targetPoint );

                if ( target != null )
                    Helper_DoInstaFireHit( newShot, target );

                if ( this.TypeData.HitsAllIntersectingTargets )
                {
                    List<Ship> shipsIntersectingForTest = this.GetEnemyShipsIntersectingInstaFireShot( newShot.BeamAngleDegrees, target );
                    for ( int targetIndex = 0; targetIndex < shipsIntersectingForTest.Count; targetIndex++ )
                    {
                        var destroyed = shipsIntersectingForTest[targetIndex];
                        Helper_DoInstaFireHit( newShot, destroyed );
                    }
                    shipsIntersectingForTest.Clear();
                }

                newShot.HasDisplayedResult = true;
            }
            hasFiredAtLeastOnce = true;
            // Ships that rotate to face their shots turn toward this shot's aim point. With
            // several shots they end up facing the last one.
            if ( hasFiredAtLeastOnce && this.ParentShip != null && this.ParentShip.Design.TypeData.RotatesToFaceFiringDirection )
                this.ParentShip.CurrentAngleRadians = Mat.AngleBetweenPointsRadiansDouble( ZenmevelPoint.FromUnityVector2( this.ParentShip.WorldLocation ), ZenmevelPoint.FromUnityVector2( targetPoint ) );
        }
        // One use sound per salvo, and firing reveals a cloaked ship.
        if ( hasFiredAtLeastOnce )
        {
            this.PlayOnUseSound();

            if ( this.ParentShip.CloakingType == CloakingType.Cloaking )
                this.ParentShip.CloakingType = CloakingType.None;
        }
        return hasFiredAtLeastOnce;
    }

    private static void Helper_DoInstaFireHit( Shot newShot, Ship Target )
    {
        newShot.DoHitLogic( Target );
    }

    /// <summary>
    /// A cone width of zero or less means firing all around. Otherwise the arc starts at the ship's
    /// facing plus LimitedAngleConeStartDegrees and spans the cone width: facing 90, start -30 and
    /// width 60 give 60 to 120 degrees.
    /// </summary>
    public bool GetIsPointInFiringArc( ZenmevelPoint Point )
    {
        if (this.TypeData.Cone.GetData().AngularWidthDegrees <= 0)
            return true;

        float firingLowerBound = Mat.SafeAngleAddDegrees( Mat.RadiansToDegrees((float)this.ParentShip.CurrentAngleRadians), this.TypeData.LimitedAngleConeStartDegrees );
        float firingUpperBound = Mat.SafeAngleAddDegrees( firingLowerBound, this.TypeData.Cone.GetData().AngularWidthDegrees );
        float angleTo = this.ParentShip.WorldLocation.GetAngleToDegrees( Point );
        bool isInBounds = Mat.GetIsAngleBetweenOtherAnglesDegrees(angleTo, firingLowerBound, firingUpperBound);
        return isInBounds;
    }

    /// <summary>
    /// Applies each on-hit modifier without stacking. An existing entry of the same modifier keeps
    /// the longer duration: 3 s existing and 5 s new gives 5 s, while 8 s existing stays 8 s. A
    /// missing modifier is added as a new entry.
    /// </summary>
    public void ApplyOnHitModifiersTo(Ship Target)
    {
        for (int i = 0; i < this.TypeData.OnHitTemporaryModifiers.Count; i++)
        {
            TemporaryModifierEntry entry = this.TypeData.OnHitTemporaryModifiers[i];
            bool alreadyHasOne = false;
            for ( int oldE = 0; oldE < Target.TemporaryModifiers.Count; oldE++ )
            {
                TemporaryModifierEntry oldEntry = Target.TemporaryModifiers[ oldE ];
                if ( oldEntry.Modifier != entry.Modifier )
                    continue;
                alreadyHasOne = true;
                if ( oldEntry.RemainingSeconds < entry.RemainingSeconds )
                    oldEntry.RemainingSeconds = entry.RemainingSeconds;
                break;
            }
            if ( !alreadyHasOne )
                Target.TemporaryModifiers.Add( TemporaryModifierEntry.Create( entry.Modifier, entry.RemainingSeconds ) );
        }
    }

    /// <summary>
    /// Hard rules on whether a ship can be affected at all. Immune and shadow-cloaked ships fail,
    /// and so do full-health ships for repair-style types and ships outside AppliesToShipScales
    /// when that list is non-empty.
    /// </summary>
    public bool GetCanHit(Ship ship)
    {
        if (ship.Design.TypeData.ImmuneToAllDamage)
            return false;
        if (ship.CloakingType == CloakingType.Shadow)
            return false;
        if (this.TypeData.TargetsMustHaveLessThanFullHealth && ship.HullStrengthLost <= 0)
            return false;
        if (this.TypeData.AppliesToShipScales.Count > 0 && !this.TypeData.AppliesToShipScales.Contains(ship.Design.TypeData.Scale))
            return false;
        // Ally-targeting types may not affect flagships or outposts and need a friendly side.
        // Other types need a hostile side.
        if (this.TypeData.TargetsAlliedDrones)
        {
            if (ship.Design.TypeData.IsFlagshipType || ship.Design.TypeData.IsOutpostCategory)
                return false;
            if (!this.ParentShip.Side.GetIsFriendlyTowards(ship.Side))
                return false;
        }
        else
        {
            if (!this.ParentShip.Side.GetIsHostileTowards(ship.Side))
                return false;
            // Orbital bombers are off-limits to any shooter hostile to the side of the contract
            // node owner's race, when that side is in the combat.
            if (ship.Design.TypeData.Type == ShipType.OrbitalBomber)
            {
                CombatSide merc = Combat.GetSideForRace(Combat.RelatedContract.ParentNode.Owner.Type);
                if (merc != null && this.ParentShip.Side.GetIsHostileTowards(merc))
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when the shot does not home, the weapon is dumbfire, or any modifier on the parent ship
    /// carries WeaponsCannotTrack. The foundIt flag stops work after the first match.
    /// </summary>
    public bool GetCannotHomeOnTarget()
    {
        if (!this.TypeData.ShotType.GetData().IsHoming)
            return true;
        if (this.TypeData.IsDumbfire)
            return true;
        bool foundIt = false;
        this.ParentShip.DoForModifiers(delegate (ShipModifierTypeData modifier)
        {
            if (foundIt)
                return;
            if (modifier.EffectType != ShipModifierEffectType.WeaponsCannotTrack)
                return;
            foundIt = true;
        });
        return foundIt;
    }

    /// <summary>
    /// Same first-failure pattern as the other checks, including echoing a reason already carried
    /// by a Result from another process. Unknown means the ability may be used.
    /// </summary>
    public AbilityUseResultType GetCanDoDirectUseLogic(AbilityUseResult Result)
    {
        if (this.GetIsDisabled())
            return AbilityUseResultType.SystemIsDisabled;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsDisabled)
            return AbilityUseResultType.SystemIsDisabled;
        if (this.TypeData.BaseMaxAmmunition > 0 && this.GetCurrentAmmunition() <= 0)
            return AbilityUseResultType.SystemIsOutOfAmmunition;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsOutOfAmmunition)
            return AbilityUseResultType.SystemIsOutOfAmmunition;
        if ( this.GetWeaponChargeTime() > 0 && this.SecondsSpentChargingThisShot < this.GetWeaponChargeTime() )
            return AbilityUseResultType.SystemIsStillOnCooldown;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsStillOnCooldown)
            return AbilityUseResultType.SystemIsStillOnCooldown;
        if (this.TypeData.IsDisabledDuringDuels && Combat.Scenario.GetData().IsDuelScenario)
            return AbilityUseResultType.IsDisabledDuringDuels;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.IsDisabledDuringDuels)
            return AbilityUseResultType.IsDisabledDuringDuels;
        switch (this.TypeData.Type)
        {
            case ShipSystemType.MercenaryHotline:
            {
                if ( !World.Instance.GetAreThereAnyMercenaryEligibleRaces() )
                    return AbilityUseResultType.AbilityRequiresMercenaryEligibleRace;
                if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.AbilityRequiresMercenaryEligibleRace)
                    return AbilityUseResultType.AbilityRequiresMercenaryEligibleRace;
            }
            break;
            case ShipSystemType.TransferPower:
            case ShipSystemType.TransferShielding:
            {
                // Transfer abilities need full shields and hull of at least a quarter of max,
                // using integer division: max 99 needs 24.
                if (this.ParentShip.ShieldStrengthLost > 0)
                    return AbilityUseResultType.AbilityRequiresFullShields;
                if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.AbilityRequiresFullShields)
                    return AbilityUseResultType.AbilityRequiresFullShields;
                if (this.ParentShip.GetCurrentHullStrength() < this.ParentShip.GetMaxHullStrength() / 4)
                    return AbilityUseResultType.AbilityRequiresMoreHullStrength;
                if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.AbilityRequiresMoreHullStrength)
                    return AbilityUseResultType.AbilityRequiresMoreHullStrength;
            }
            break;
        }
        return AbilityUseResultType.Unknown;
    }

    /// <summary>
    /// Applies the ability. First comes an optional area pass over every ship in combat, then the
    /// per-type effect. Ammunition, charge and the use sound are spent only when something changed;
    /// otherwise a "Buzz" interface sound plays.
    /// </summary>
    public void DoDirectUseLogic()
    {
        bool hasDoneAnything = false;
        if (this.TypeData.OnHitTemporaryModifiers.Count > 0 || this.TypeData.AddsWeaponType != ShipSystemType.None || this.TypeData.RestoresAllShieldsToAffectedTargets)
        {
            // Each ship must pass every configured filter: own side, own or allied sides, listed
            // ship types, self, and centerpiece rules. Passing ships get the modifiers and the
            // added system.
            Combat.DoForShips(delegate (Ship ship)
            {
                if (this.TypeData.AppliesOnlyToOwnSide && this.ParentShip.Side != ship.Side)
                    return;
                if (this.TypeData.AppliesOnlyToOwnAndAlliedSides && !this.ParentShip.Side.GetIsFriendlyTowards(ship.Side))
                    return;
                if (this.TypeData.AppliesToShipTypes.Count > 0 && !this.TypeData.AppliesToShipTypes.Contains(ship.Design.TypeData.Type))
                    return;
                if (this.TypeData.DoesNotApplyToSelf && this.ParentShip == ship)
                    return;
                if ( this.TypeData.DoesNotApplyToCenterpieces && ship.Design.TypeData.MayBeCenterpiece )
                    return;
                if ( this.TypeData.OnlyAppliesToCenterpieces && !ship.Design.TypeData.MayBeCenterpiece )
                    return;
                if (this.TypeData.OnHitTemporaryModifiers.Count > 0)
                    this.ApplyOnHitModifiersTo(ship);
                // Adds a brand-new system of AddsWeaponType to each matching ship, starting fully
                // charged from the default charge value.
                if (this.TypeData.AddsWeaponType != ShipSystemType.None)
                    ship.Systems.Add( ShipSystem.Create( ship, this.TypeData.AddsWeaponType ) );
                if (this.TypeData.RestoresAllShieldsToAffectedTargets)
                    ship.HullStrengthLost = 0;
                hasDoneAnything = true;
            });
        }
        switch (this.TypeData.Type)
        {
            case ShipSystemType.DivertPowerToTheShields:
            {
                this.ParentShip.ShieldStrengthLost = 0;
                hasDoneAnything = true;
            }
            break;
            case ShipSystemType.OperationKamichi:
            {
                // Adds a fixed 320 seconds to the parent's deployment charge.
                this.ParentShip.TimeSpentChargingDeployment += 320f;
                hasDoneAnything = true;
            }
            break;
            case ShipSystemType.CloakingDevice:
            {
                if (this.ParentShip.CloakingType == CloakingType.None)
                {
                    this.ParentShip.CloakingType = CloakingType.Cloaking;
                    hasDoneAnything = true;
                }
            }
            break;
            case ShipSystemType.CloakingField:
            {
                // Cloaks the parent if it is uncloaked. It then cloaks every ship within the base
                // range on its own side and on sides it is friendly to that are not hostile back,
                // skipping uncaptured powerups.
                if (this.ParentShip.CloakingType == CloakingType.None)
                {
                    this.ParentShip.CloakingType = CloakingType.Cloaking;
                    hasDoneAnything = true;
                }
                int myRange = this.TypeData.RangeActual.GetData().Range;
                for (int sideIndex = 0; sideIndex < World.Instance.CurrentCombat.Sides.Count; sideIndex++)
                {
                    CombatSide iSide = World.Instance.CurrentCombat.Sides[sideIndex];
                    if (iSide != this.ParentShip.Side)
                    {
                        if (!this.ParentShip.Side.GetIsFriendlyTowards(iSide))
                            continue;
                        if (iSide.GetIsHostileTowards(this.ParentShip.Side))
                            continue;
                    }
                    iSide.DoForShips(delegate (Ship drone)
                    {
                        if (drone.Design.TypeData.IsPowerup && !drone.IsCaptured)
                            return;
                        if (Mat.ApproxDistanceBetweenPointsFast(drone.WorldLocation, this.ParentShip.WorldLocation, myRange) > myRange)
                            return;
                        drone.CloakingType = CloakingType.Cloaking;
                        hasDoneAnything = true;
                    });
                }
            }
            break;
            case ShipSystemType.MercenaryHotline:
            {
                hasDoneAnything = true;
                // Creates a new non-player side of a random eligible race. Every other side and it
                // become mutually hostile. Non-player sides lose standing: 20 if friendly to the
                // player, 10 otherwise.
                RaceType mercenaryRace = World.Instance.GetRandomMercenaryEligibleRace( World.Instance.CombatRandom );
                CombatSide mercSide = CombatSide.Create( false, mercenaryRace );
                Combat.Sides.Add( mercSide );
                Combat.DoForSides( delegate ( CombatSide side )
                {
                    if ( side == mercSide )
                        return;
                    side.MakeHostileTo( mercSide );
                    mercSide.MakeHostileTo( side );
                    if ( !side.IsPlayerSide )
                    {
                        if ( side.GetIsFriendlyTowardsPlayer() )
                            side.Race.GetData().State.ShiftInfluence( InfluenceFactorType.MercenaryScum, 20, false );
                        else
                            side.Race.GetData().State.ShiftInfluence( InfluenceFactorType.MercenaryScum, 10, false );
                    }
                } );
                // The mercenary force is 14 squadrons: 3 interceptor, 6 lancer, 3 sniper and 2
                // monitor. Each squadron has its type's BaseShipsPerSquadron ships.
                List<ShipType> shipList = new List<ShipType>();
                for ( int i = 0; i < 3; i++ )
                    shipList.Add( ShipType.PirateInterceptor );
                for ( int i = 0; i < 6; i++ )
                    shipList.Add( ShipType.PirateLancer );
                for ( int i = 0; i < 3; i++ )
                    shipList.Add( ShipType.PirateSniper );
                for ( int i = 0; i < 2; i++ )
                    shipList.Add( ShipType.PirateMonitor );
                ZenmevelPoint spawnPoint = ZenmevelPoint.ZeroZeroPoint;
                int avgRadius;
                Vector2 spawnCenter;
                // The spawn search starts 1000 beyond the radius of the non-player ships. A point
                // must have positive X and Y and lie outside the viewport, and every 50 failed
                // tries widen the radius by another 1000.
                Combat.GetAverageLocationAndOverallRadiusOfNonPlayerShips( out avgRadius, out spawnCenter );
                avgRadius += 1000;
                int numTries = 50;
                while ( true )
                {
                    spawnPoint = spawnCenter.GetRandomPointWithinDistance( World.Instance.CombatRandom, avgRadius, avgRadius );
                    if ( spawnPoint.X > 0 && spawnPoint.Y > 0 && !Game.Instance.ViewportRectangle.ContainsPoint( spawnPoint ) )
                        break;
                    numTries--;
                    if ( numTries <= 0 )
                    {
                        numTries = 50;
                        avgRadius += 1000;
                    }
                }
                for ( int i = 0; i < shipList.Count; i++ )
                {
                    ShipType st = shipList[i];
                    Flock newFlock = mercSide.GetNewFlock();
                    for ( int q = 0; q < st.GetData().BaseShipsPerSquadron; q++ )
                    {
                        Ship newDrone = Ship.CreateNewOnServerOnly( newFlock, st, PilotType.None, null );
                        // All squadrons share one spawn point, each ship placed 90 to 110 units
                        // from it.
                        newDrone.SetWorldLocation( spawnPoint.GetRandomPointWithinDistance( World.Instance.CombatRandom, 90, 110 ).ToVector2() );
                    }
                }
            }
            break;
            case ShipSystemType.EjectGarbage:
            {
                // Spawns 30 random large space-junk debris pieces around the parent, offset by -80
                // to 80 on each axis.
                for ( int i = 0; i < 30; i++ )
                {
                    DebrisTypeData debrisType = DebrisTypeData.SpaceJunksBySize[SpaceJunkSize.Large][World.Instance.CombatRandom.Next(0, DebrisTypeData.SpaceJunksBySize[SpaceJunkSize.Large].Count)];
                    Debris newDebris = Debris.Create( debrisType.Type, this.ParentShip.WorldLocation.ToZenmevelPoint().Offset( World.Instance.CombatRandom.Next( -80, 80 ), World.Instance.CombatRandom.Next( -80, 80 ) ), this.ParentShip, false );
                }
                hasDoneAnything = true;
            }
            break;
            case ShipSystemType.TransferPower:
            {
                // Empties the parent's shields and costs a fifth of max hull as damage.
                this.ParentShip.ShieldStrengthLost = this.ParentShip.GetMaxShieldStrength();
                this.ParentShip.TakeDamage(this.ParentShip.GetMaxHullStrength() / 5, null, true);
                hasDoneAnything = true;
            }
            break;
            case ShipSystemType.EmergencyShieldRepairs:
            {
                // Trades a twentieth of max hull for fully restored shields.
                this.ParentShip.TakeDamage(this.ParentShip.GetMaxHullStrength() / 20, null, true);
                this.ParentShip.ShieldStrengthLost = 0;
                hasDoneAnything = true;
            }
            break;
            case ShipSystemType.TransferShielding:
            {
                this.ParentShip.ShieldStrengthLost = this.ParentShip.GetMaxShieldStrength();
                this.ParentShip.TakeDamage(this.ParentShip.GetMaxHullStrength() / 5, null, true);
                hasDoneAnything = true;
            }
            break;
            // Converts nearby hostile small and medium ships that are not possible centerpieces.
            // Each one is removed from its flock and side, then added to a Buddy ring flock that
            // follows the parent.
            case ShipSystemType.ShortwaveVirus:
            {
                Flock newFlock = null;
                this.ParentShip.Side.DoForShipsIAmHostileTowards(delegate (Ship drone)
                {
                    if (drone.Design.TypeData.MayBeCenterpiece)
                        return;
                    switch (drone.Design.TypeData.Scale)
                    {
                        case ShipScale.Medium:
                        case ShipScale.Small:
                            break;
                        default:
                            return;
                    }
                    if (this.ParentShip.GetDistanceTo(drone, false) > this.TypeData.RangeActual.GetData().Range)
                        return;
                    drone.Flock.RemoveShip(drone);
                    drone.Side.RemoveShip(drone, true);
                    drone.SquadronIndex = -1;
                    drone.DeployedByShipID = -1;
                    // A new flock starts whenever the ship type differs from the current flock's
                    // lead ship, so consecutive ships of one type share a flock.
                    if (newFlock == null || newFlock.GetLeadShip().Design.TypeData.Type != drone.Design.TypeData.Type)
                    {
                        newFlock = this.ParentShip.Side.GetNewFlock();
                        newFlock.Behavior = FlockBehaviorType.Buddy;
                        newFlock.AIRelatedShipID = this.ParentShip.PrimaryKeyID;
                        newFlock.Formation = FlockFormationType.Ring;
                    }
                    newFlock.AddShip(drone);
                    hasDoneAnything = true;
                });
            }
            break;
            case ShipSystemType.DisableGravitySystems:
            {
                // Disables every gravity-damage system in the combat, on every side including the
                // user's own, for 30 seconds. Systems already disabled for 30 seconds or more are
                // left alone.
                Combat.DoForShips(delegate (Ship ship)
                {
                    for (int q = 0; q < ship.Systems.Count; q++)
                    {
                        ShipSystem system = ship.Systems[q];
                        if (system.TypeData.DamageType != DamageType.Gravity)
                            continue;
                        if (system.IsTemporarilyDisabledForSeconds >= 30)
                            continue;
                        system.IsTemporarilyDisabledForSeconds = 30;
                        hasDoneAnything = true;
                    }
                });
            }
            break;
        }
        if (hasDoneAnything)
        {
            // Ammunition is spent only while some remains, so using the ability never pushes
            // SpentAmmunition past the max.
            if (this.TypeData.BaseMaxAmmunition > 0 && this.GetCurrentAmmunition() > 0)
                this.SpentAmmunition++;
            this.SecondsSpentChargingThisShot = 0;
            this.PlayOnUseSound();
        }
        else
            Game.Instance.PlaySound("Buzz", SoundType.Interface);
    }

    /// <summary>
    /// Same first-failure pattern. IgnoreChargeTimes skips only the cooldown check. For Weapon
    /// category it also calls FindTarget, which can clear LastTargetID or set the half-second
    /// throttle as a side effect.
    /// </summary>
    public AbilityUseResultType GetCanBeFired(AbilityUseResult Result, bool IgnoreChargeTimes)
    {
        if (this.GetIsDisabled())
            return AbilityUseResultType.SystemIsDisabled;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsDisabled)
            return AbilityUseResultType.SystemIsDisabled;
        if (this.TypeData.BaseMaxAmmunition > 0 && this.GetCurrentAmmunition() <= 0)
            return AbilityUseResultType.SystemIsOutOfAmmunition;
        if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsOutOfAmmunition)
            return AbilityUseResultType.SystemIsOutOfAmmunition;
        if (!IgnoreChargeTimes)
        {
            if (this.GetWeaponChargeTime() > 0 && this.SecondsSpentChargingThisShot < this.GetWeaponChargeTime())
                return AbilityUseResultType.SystemIsStillOnCooldown;
            if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemIsStillOnCooldown)
                return AbilityUseResultType.SystemIsStillOnCooldown;
        }
        switch ( this.TypeData.Category )
        {
            case ShipSystemCategory.Weapon:
            {
                if ( this.GetAttackPower() <= 0 )
                    return AbilityUseResultType.SystemWouldDoNoDamageAtThisRange;
                if ( Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemWouldDoNoDamageAtThisRange )
                    return AbilityUseResultType.SystemWouldDoNoDamageAtThisRange;
                // A weapon counts as fireable only when FindTarget, in check mode, finds some
                // target.
                if ( this.FindTarget( null, true ) == null )
                    return AbilityUseResultType.SystemHasNoEligibleTargets;
                if ( Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemHasNoEligibleTargets )
                    return AbilityUseResultType.SystemHasNoEligibleTargets;
            }
            break;
        }
        if ( this.TypeData.RequiresGravityWell && Combat.Location.GetData().GravWellIntensity <= 0 )
            return AbilityUseResultType.DroneTypeRequiresGravityWell;
        if ( Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.DroneTypeRequiresGravityWell )
            return AbilityUseResultType.DroneTypeRequiresGravityWell;
        if ( this.TypeData.IsDisabledDuringDuels && Combat.Scenario.GetData().IsDuelScenario )
            return AbilityUseResultType.IsDisabledDuringDuels;
        if ( Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.IsDisabledDuringDuels )
            return AbilityUseResultType.IsDisabledDuringDuels;
        return AbilityUseResultType.Unknown;
    }
}
